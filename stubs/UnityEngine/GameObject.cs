// Stand-in for Unity's UnityEngine.GameObject: components, tag, layer, active state, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed partial class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true, keep, template, dying;
		[NonSerialized] Transform _transform;
		/// <summary>
		/// Any string is accepted here, whereas Unity rejects a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, whereas Unity only allows layers 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// While Host is building a prefab or the fallback camera, the object becomes a
			// template: it is kept out of Host's lists and never activated. Unity's constructor,
			// by contrast, always places the object in the active scene.
			template = Host.building > 0;
			if (!template) Host.objects.Add(this);
			Attach(_transform = new Transform());
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy { get { for (var t = _transform; t != null; t = t._parent) if (!t.gameObject.active) return false; return !destroyed; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
		}

		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (template) return;
			Host.components.Add(c);
			if (c is Camera cam) Host.cameras.Add(cam);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => AddComponent(type, true);
		internal Component AddComponent(Type type, bool required)
		{
			if (required)
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform nt)
			{
				if (type.IsInstanceOfType(_transform)) return _transform;
				var old = _transform;
				nt.lpos = old.lpos; nt.lrot = old.lrot; nt.lscale = old.lscale; nt._parent = old._parent;
				if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = nt;
				foreach (var ch in old.children) { ch._parent = nt; nt.children.Add(ch); }
				components.Remove(old); Host.components.Remove(old); old.destroyed = true;
				_transform = nt;
			}
			Attach(c);
			if (c is MonoBehaviour mb)
			{
				if (!template) Host.behaviours.Add(mb);
				if (activeInHierarchy) Host.Activate(mb);
			}
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public Component GetComponent(string type) { foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
		public T GetComponentInChildren<T>(bool includeInactive) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
		void Collect<T>(List<T> l, bool all)
		{
			if (!all && !activeInHierarchy) return;
			foreach (var c in components) if (c is T t && !c.destroyed) l.Add(t);
			foreach (var ch in _transform.children) ch.gameObject.Collect(l, all);
		}
		public T GetComponentInParent<T>() { for (var t = _transform; t != null; t = t._parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; } return default(T); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var g in Host.objects)
					if (!g.destroyed && g._transform._parent == null && g.name == parts[0] && g.activeInHierarchy)
					{ var t = g._transform.Find(parts[1]); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
				return null;
			}
			foreach (var g in Host.objects) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var g in Host.objects) if (!g.destroyed && g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		bool Send(string methodName, object value)
		{
			if (destroyed || !activeInHierarchy) return false;
			bool any = false;
			foreach (var c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				MethodInfo m = Host.Method(c.GetType(), methodName, value != null);
				if (m == null) continue;
				any = true;
				Host.Call(mb, m, value);
			}
			return any;
		}

		internal override void DestroyNow()
		{
			if (destroyed || dying) return;
			dying = true;
			var all = GetComponentsInChildren<Transform>(true);
			foreach (var t in all) foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb) Host.Deactivate(mb, true);
			foreach (var t in all) foreach (var c in t.gameObject.components) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) { Host.Call(mb, Host.Method(mb.GetType(), "OnDestroy", false), null); }
			foreach (var t in all) { t.gameObject.destroyed = true; foreach (var c in t.gameObject.components) c.destroyed = true; }
			if (_transform._parent != null) _transform._parent.children.Remove(_transform);
			Host.dirty = true;
		}
	}
}
