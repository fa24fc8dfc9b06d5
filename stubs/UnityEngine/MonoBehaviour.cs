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
		public bool useGUILayout = true;

		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { mb = this, method = methodName, due = Host.now + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.invokes.Add(new Host.Invocation { mb = this, method = methodName, due = Host.now + time, rate = repeatRate });
		public void CancelInvoke() { foreach (var i in Host.invokes) if (i.mb == (object)this) i.dead = true; }
		public void CancelInvoke(string methodName) { foreach (var i in Host.invokes) if (i.mb == (object)this && i.method == methodName) i.dead = true; }
		public bool IsInvoking() => Host.invokes.Exists(i => !i.dead && i.mb == (object)this);
		public bool IsInvoking(string methodName) => Host.invokes.Exists(i => !i.dead && i.mb == (object)this && i.method == methodName);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = this, root = routine };
			c.stack.Push(routine);
			if (!Host.Advance(c)) Host.coroutines.Add(c);
			return c;
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Host.Method(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var c = StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
			if (c != null) c.method = methodName;
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Host.coroutines) if (c.owner == (object)this && c.root == routine) c.done = true; }
		public void StopCoroutine(string methodName) { foreach (var c in Host.coroutines) if (c.owner == (object)this && c.method == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Host.coroutines) if (c.owner == (object)this) c.done = true; }

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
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
