// Stand-in for Unity's UnityEngine.Component and Behaviour: a part of a GameObject; forwards to its object.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		/// <summary>
		/// This property is read-only here, whereas Unity's Component.tag can also be set.
		/// </summary>
		public string tag { get { return go.tag; } }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		internal override void DestroyNow()
		{
			// Destroying a Transform is ignored with no message, whereas Unity logs an error.
			if (destroyed || this is Transform) return;
			if (this is MonoBehaviour mb)
			{
				Host.Deactivate(mb, true);
				if (mb.awoken) Host.Call(mb, Host.Method(GetType(), "OnDestroy", false), null);
			}
			destroyed = true;
			go.components.Remove(this);
			Host.dirty = true;
		}
	}

	public partial class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
				{
					if (value) Host.Activate(mb); else Host.Deactivate(mb, false);
				}
			}
		}
		public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
	}
}
