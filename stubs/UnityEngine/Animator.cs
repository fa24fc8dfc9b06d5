// Stand-in for Unity's UnityEngine.Animator: records parameters and triggers; animation events registered by the host (AddEvent) are sent after their delay.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Animator : Behaviour
	{
		[Serializable]
		public class Event { public string trigger, method; public float delay; }
		internal class Pending { public Animator animator; public string method; public float left; }

		public readonly List<string> Triggers = new List<string>();
		public List<Event> events = new List<Event>();
		public float speed = 1;
		public bool applyRootMotion;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		// Host-registered animation event: after SetTrigger(trigger) and `delay` game seconds, SendMessage(method) to this object.
		public void AddEvent(string trigger, float delay, string method) => events.Add(new Event { trigger = trigger, delay = delay, method = method });

		public void SetTrigger(string name)
		{
			Triggers.Add(name);
			values[name] = true;
			foreach (var e in events)
				if (e.trigger == name) Host.animEvents.Add(new Pending { animator = this, method = e.method, left = e.delay });
		}
		public void ResetTrigger(string name) => values.Remove(name);
		public void SetBool(string name, bool value) => values[name] = value;
		public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
		public void SetInteger(string name, int value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public string State { get; private set; }
		public void Play(string stateName) => State = stateName;
	}
}
