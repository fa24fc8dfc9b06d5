// Stand-in for the Unity player's frame loop (no such class in Unity): scenes, prefabs, Awake/Start/Update..., Invoke, coroutines, destroys; stepped by the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	public static partial class Host
	{
		public static List<string> OpenedUrls = new List<string>();
		public static bool Quit;
		public static Action<string> Log;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
		internal static readonly List<Animator.Pending> animEvents = new List<Animator.Pending>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static int building, defer;
		internal static bool dirty;
		internal static double now, fixedNow;
		internal static int level = -1;
		internal static string levelName = "", loadRequest;
		internal static Camera fallbackCamera;
		internal static readonly List<Camera> cameras = new List<Camera>();
		static double fixedAcc;

		internal class Invocation { public MonoBehaviour mb; public string method; public double due; public float rate; public bool dead; }

		public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
		public static void RegisterPrefab(string name, Func<GameObject> build) => prefabs[name] = build;
		public static void LoadScene(string name) => loadRequest = name;
		internal static void LoadScene(int index) { if (index >= 0 && index < scenes.Count) loadRequest = scenes[index].name; else Debug.LogError("Scene " + index + " couldn't be loaded"); }

		internal static GameObject Prefab(string name)
		{
			if (templates.TryGetValue(name, out var t)) return t;
			if (!prefabs.TryGetValue(name, out var build)) return null;
			building++;
			try { t = build(); } finally { building--; }
			return templates[name] = t;
		}

		public static void MouseWorld(Vector3 worldPos, bool held)
		{
			Input.mouse = Camera.main.WorldToScreenPoint(worldPos);
			Input.held = held;
		}

		public static void Run(float seconds) { for (int n = (int)Math.Ceiling(seconds * 60 - 1e-4); n > 0; n--) Step(); }

		public static void Step()
		{
			Time.frameCount++;
			// Every frame lasts exactly 1/60 s times Time.timeScale rather than a measured time as
			// in Unity. For example, Run(1) steps ceil(60 - 0.0001) = 60 frames, and Run(0.1)
			// steps 6.
			float dt = 1f / 60 * Time.timeScale;
			Time.deltaTime = dt;
			now += dt;
			Starts();
			for (fixedAcc += dt; fixedAcc >= Time.fixedDeltaTime - 1e-7; fixedAcc -= Time.fixedDeltaTime)
			{
				fixedNow += Time.fixedDeltaTime;
				Time.inFixed = true;
				try
				{
					Each(0);
					Physics2D.Simulate(Time.fixedDeltaTime);
				}
				catch (Exception e) { Debug.LogException(e); }
				finally { Time.inFixed = false; }
			}
			Starts();
			Each(1);
			Invokes();
			Coroutines();
			AnimationEvents(dt);
			Each(2);
			DestroyDue();
			Input.prevHeld = Input.held;
			if (loadRequest != null) { var n = loadRequest; loadRequest = null; Load(n); }
			Compact();
		}

		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) { try { g.DestroyNow(); } catch (Exception e) { Debug.LogException(e); } }
			objects.Clear(); components.Clear(); behaviours.Clear(); cameras.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); animEvents.Clear(); pending.Clear();
			scenes.Clear(); prefabs.Clear(); templates.Clear();
			building = defer = 0; now = fixedNow = fixedAcc = 0; level = -1; levelName = ""; loadRequest = null; fallbackCamera = null;
			Time.frameCount = 0; Time.timeScale = 1; Time.deltaTime = 0; Time.fixedDeltaTime = 0.02f;
			Input.mouse = Vector3.zero; Input.held = Input.prevHeld = false;
			PlayerPrefs.cache = null;
			OpenedUrls.Clear(); Quit = false; AndroidJavaObject.Installed.Clear();
			Random.Reset();
			Advertisement.isInitialized = false;
		}

		static void Load(string name)
		{
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered"); return; }
			foreach (var g in objects.ToArray()) if (!g.destroyed && !g.keep && g.transform.parent == null) g.DestroyNow();
			Compact();
			level = index; levelName = name;
			defer++;
			try { scenes[index].build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { defer--; }
			Flush();
			DestroyDue();
		}

		static void DestroyDue()
		{
			var due = destroys.FindAll(d => d.due <= now + 1e-6);
			destroys.RemoveAll(d => d.due <= now + 1e-6);
			foreach (var d in due) if (d.obj) { if (d.obj is GameObject g) Physics2D.Exit(g); d.obj.DestroyNow(); }
		}

		static void Compact()
		{
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			cameras.RemoveAll(o => o.destroyed);
		}

		// Awake and OnEnable when a behaviour's object becomes active (Awake once); queued while a scene or a copy is being built.
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.go.template) return;
			if (defer > 0) { pending.Add(mb); return; }
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, Method(mb.GetType(), "Awake", false), null);
			}
			if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
			{
				mb.onEnabled = true;
				Call(mb, Method(mb.GetType(), "OnEnable", false), null);
			}
		}

		internal static void Deactivate(MonoBehaviour mb, bool objectOff)
		{
			if (objectOff) foreach (var c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			Call(mb, Method(mb.GetType(), "OnDisable", false), null);
		}

		internal static void Flush()
		{
			if (defer > 0) return;
			while (pending.Count > 0)
			{
				var list = pending.ToArray();
				pending.Clear();
				foreach (var mb in list) if (!mb.destroyed && mb.go.activeInHierarchy) Activate(mb);
			}
		}

		internal static void ActiveChanged(GameObject go, bool on)
		{
			if (go.template) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (on) Activate(mb); else Deactivate(mb, true);
				}
			foreach (var ch in go.transform.children.ToArray())
				if (ch.gameObject.active) ActiveChanged(ch.gameObject, on);
		}

		static void Starts()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				var mb = behaviours[i];
				if (mb.started || !mb.onEnabled || mb.destroyed) continue;
				mb.started = true;
				Call(mb, Method(mb.GetType(), "Start", false), null);
			}
		}

		static readonly string[] loop = { "FixedUpdate", "Update", "LateUpdate" };
		static readonly Dictionary<Type, MethodInfo[]> loops = new Dictionary<Type, MethodInfo[]>();
		static void Each(int message)
		{
			for (int i = 0, n = behaviours.Count; i < n; i++)
			{
				var mb = behaviours[i];
				if (!mb.started || !mb.onEnabled || mb.destroyed) continue;
				if (mb.loop == null && !loops.TryGetValue(mb.GetType(), out mb.loop))
					loops[mb.GetType()] = mb.loop = Array.ConvertAll(loop, m => Method(mb.GetType(), m, false));
				if (mb.loop[message] != null) Call(mb, mb.loop[message], null);
			}
		}

		static void Invokes()
		{
			var due = new List<Invocation>();
			foreach (var i in invokes)
			{
				if (!i.dead && !i.mb) i.dead = true;
				if (!i.dead && i.due <= now + 1e-6) due.Add(i);
			}
			foreach (var i in due.OrderBy(i => i.due))
			{
				if (i.dead || !i.mb) continue;
				if (i.rate < 0) i.dead = true; else i.due += Math.Max(i.rate, 1e-4);
				var m = Method(i.mb.GetType(), i.method, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.mb, m, null);
			}
			invokes.RemoveAll(i => i.dead);
		}

		static void Coroutines()
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done || !c.owner || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				bool ready = c.wait is Coroutine d ? d.done : Time.frameCount > c.frame;
				if (ready) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Runs a coroutine to its next yield; true when it has ended.
		internal static bool Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; break; }
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; break; }
				if (!more) { c.stack.Pop(); continue; }
				var y = e.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				return false;
			}
			return true;
		}

		static void AnimationEvents(float dt)
		{
			foreach (var p in animEvents.ToArray())
			{
				if (!p.animator) { animEvents.Remove(p); continue; }
				if (!p.animator.isActiveAndEnabled) continue;
				p.left -= dt * p.animator.speed;
				if (p.left > 1e-6f) continue;
				animEvents.Remove(p);
				p.animator.gameObject.SendMessage(p.method, null, SendMessageOptions.RequireReceiver);
			}
		}

		// A message method by name on the runtime type, private and inherited too (0 parameters, or 1 when an argument is given).
		internal static MethodInfo Method(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out var found)) return found;
			MethodInfo none = null, one = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			return methods[(type, name, withArg)] = withArg ? one ?? none : none ?? one;
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			if (m == null) return;
			try
			{
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				// Any message that returns an IEnumerator is started here as a coroutine, Update
				// and Awake included. Unity does this for Start and event messages but not for
				// Update or Awake.
				if (m.Invoke(mb, args) is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
