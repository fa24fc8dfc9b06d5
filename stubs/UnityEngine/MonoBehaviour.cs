// Stand-in for Unity's UnityEngine.MonoBehaviour and its yield instructions: Invoke by method name and coroutines, run by Host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, onEnabled, started;
		[NonSerialized] internal System.Reflection.MethodInfo[] loop;

		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { mb = this, method = methodName, due = Host.now + time, rate = -1 });
		/// <summary>
		/// Unlike Unity, which throws when repeatRate is zero or too small, nothing checks
		/// repeatRate here. A rate of -1 is the marker Invoke stores for a one-shot call.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.invokes.Add(new Host.Invocation { mb = this, method = methodName, due = Host.now + time, rate = repeatRate });
		public void CancelInvoke(string methodName) { foreach (var i in Host.invokes) if (i.mb == (object)this && i.method == methodName) i.dead = true; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			if (!Host.Advance(c)) Host.coroutines.Add(c);
			return c;
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Host.Method(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}

		public static void print(object message) => Debug.Log(message);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal bool done;
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}
}
