// Stand-in for Unity's UnityEngine.Animator: records triggers; animation events registered by the host (AddEvent) are sent after their delay.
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

		// Host-registered animation event: after SetTrigger(trigger) and `delay` game seconds, SendMessage(method) to this object.
		public void AddEvent(string trigger, float delay, string method) => events.Add(new Event { trigger = trigger, delay = delay, method = method });

		public void SetTrigger(string name)
		{
			Triggers.Add(name);
			foreach (var e in events)
				if (e.trigger == name) Host.animEvents.Add(new Pending { animator = this, method = e.method, left = e.delay });
		}
		public void SetBool(string name, bool value) { }
	}
}
