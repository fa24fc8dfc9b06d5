// Stand-in for Unity's UnityEngine.Object: names, Instantiate (hierarchy copy with references remapped), Destroy at the end of the frame, Find, null for destroyed objects.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool Dead(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (obj) Host.destroys.Add((obj, Host.now + t)); }
		public static void DestroyObject(Object obj) => Destroy(obj, 0);
		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			if (typeof(T) == typeof(GameObject)) return (T[])FindObjectsOfType(typeof(T));
			var found = new List<T>();
			foreach (var c in Host.components) if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) found.Add(t);
			return found.ToArray();
		}
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			if (type == typeof(GameObject))
			{
				foreach (var g in Host.objects) if (!g.destroyed && g.activeInHierarchy) found.Add(g);
			}
			else
			{
				foreach (var c in Host.components)
					if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) found.Add(c);
			}
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		// Instantiate: copies the GameObject hierarchy, then its components' serialized fields; references into the copy point at the copy.
		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				// MemberwiseClone copies shallowly, so reference-type fields of the copy stay
				// shared with the original. Unity instead builds such a copy from its serialized
				// data.
				var copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			Host.defer++;
			GameObject root;
			try
			{
				root = CopyTree(src, null, map);
				foreach (var kv in map)
					if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);
				root.name = src.name + "(Clone)";
				if (pos != null) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
				foreach (var kv in map)
					if (kv.Key is GameObject g) ((GameObject)kv.Value).active = g.active;
			}
			finally { Host.defer--; }
			Host.Flush();
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			if (src.transform.GetType() != typeof(Transform)) go.AddComponent(src.transform.GetType());
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (var c in src.components)
				if (!(c is Transform)) map[c] = go.AddComponent(c.GetType(), false);
			foreach (var ch in src.transform.children) CopyTree(ch.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && t.Assembly != typeof(Object).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (Copy(f.GetValue(from), map, 0, out object v)) f.SetValue(to, v);
				}
		}

		static bool Copy(object v, Dictionary<Object, Object> map, int depth, out object r)
		{
			r = v;
			// A null field is copied as null. Unity's serializer gives a null field of a
			// [Serializable] class a new instance in the copy.
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
			if (depth > 7) return false;
			var type = v.GetType();
			if (v is Array a && a.Rank == 1)
			{
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), map, depth + 1, out var e)) na.SetValue(e, i);
				r = na; return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)v) nl.Add(Copy(x, map, depth + 1, out var e) ? e : null);
				r = nl; return true;
			}
			if (!type.Attributes.HasFlag(TypeAttributes.Serializable) || (type.Namespace ?? "").StartsWith("System")) return false;
			var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.Attributes.HasFlag(FieldAttributes.NotSerialized) && !f.IsInitOnly && Copy(f.GetValue(v), map, depth + 1, out var e)) f.SetValue(n, e);
			r = n; return true;
		}
	}
}
