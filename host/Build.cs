using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the editor gives a scene: objects with their components, each public reference field a
/// builder leaves unset given a blank object of its type (as a scene with all references
/// assigned), and each object the scripts compare with a tap's hit given a trigger box on a spot
/// of its own (scenes right of the table, prefabs left of it).
/// </summary>
public static class Build
{
	// Fields the scripts compare with hit.collider.gameObject; "." is the object itself.
	static readonly Dictionary<string, string> taps = new Dictionary<string, string> {
		{ "InnapPanel", "btnCoins btnHints btnGems" }, { "addCoinsFromAd", "button" }, { "addSteps", "button" },
		{ "champBonus", "button" }, { "champEnd", "button" }, { "champLider", "photoZone" },
		{ "champLobby", "OnlineTab Top10Tab" }, { "changeName", "edit" }, { "chatIn", "button globalButton flagButton" },
		{ "chatUserInfo", "but_addFriend battleButton close" }, { "inapp_pattern", "button" }, { "startChamp", "button" },
		{ "main", "b_pricel userInfoPlayer1 userInfoPlayer2" }, { "win", "bYes bNo" }, { "vkJoinGroup", "joinObj1 joinObj2" },
		{ "endlevel", "revansButton menuButton" }, { "bids", "options closeButton" }, { "chatsystem", "phraseButtons sendButton toggleButton likeButton" },
		{ "valratia", "adv_sp adv_big_sp" }, { "BtnSystem", "." }, { "adTest", "." }, { "button", "." }, { "exit_but", "." }, { "openChamp", "." }, { "gameModes", "." },
	};
	// Back-references the scripts set at run time, left empty.
	static readonly Dictionary<string, string> skips = new Dictionary<string, string> {
		{ "champLider", "chmpl userInfo" }, { "vkfriend", "vk" },
	};
	// Texts on objects the builders leave to Fill: class.field -> loc key.
	static readonly Dictionary<string, string> labels = new Dictionary<string, string> {
		{ "endlevel.revansButton", "rematch" },
		{ "endlevel.menuButton", "menu" }, { "chatIn.button", "send" }, { "chatIn.globalButton", "all" },
		{ "changeName.edit", "edit" }, { "champLobby.OnlineTab", "online" }, { "champLobby.Top10Tab", "top10" },
		{ "champEnd.button", "next" }, { "champBonus.button", "get" }, { "chatsystem.sendButton", "send" },
	};
	static List<Component> made = new List<Component>();
	static int slot, prefabSlot, inPrefab;

	public static void Scene(string name, Action build)
	{
		Host.RegisterScene(name, () => { slot = 0; build(); Finish(); });
	}

	public static void Prefab(string name, Func<GameObject> build)
	{
		Host.RegisterPrefab(name, () => {
			var outer = made;
			made = new List<Component>();
			inPrefab++;
			try { var g = build(); Finish(); return g; }
			finally { inPrefab--; made = outer; }
		});
	}

	static void Finish()
	{
		foreach (var c in made.ToArray()) if (c) Fill(c, 0);
		made.Clear();
	}

	/// <summary>An object with a blank sprite and an Animator, as the scene's objects have.</summary>
	public static GameObject Obj(string name, GameObject parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform, false);
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<Animator>();
		return g;
	}

	public static T Add<T>(GameObject g) where T : Component
	{
		var c = g.AddComponent<T>();
		if (c is MonoBehaviour) made.Add(c);
		return c;
	}

	public static GameObject Off(GameObject g)
	{
		g.SetActive(false);
		return g;
	}

	/// <summary>A trigger box on layer UI (out of the game's casts) at the next free spot.</summary>
	public static GameObject Tap(GameObject g)
	{
		if (!g || g.GetComponent<Collider2D>() != null) return g;
		g.AddComponent<BoxCollider2D>().isTrigger = true;
		g.layer = 5;
		int n = inPrefab > 0 ? prefabSlot++ : slot++;
		g.transform.position = new Vector3((inPrefab > 0 ? -14 : 14) + (inPrefab > 0 ? -2 : 2) * (n % 8), 8 - 2 * (n / 8), 0);
		return g;
	}

	public static Sprite Sprite(string name = null)
	{
		var s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		if (name != null) s.name = name;
		return s;
	}

	static void Fill(Component c, int depth)
	{
		string list, skip;
		taps.TryGetValue(c.GetType().Name, out list);
		skips.TryGetValue(c.GetType().Name, out skip);
		var names = (list ?? "").Split(' ');
		if (Array.IndexOf(names, ".") >= 0) Tap(c.gameObject);
		foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.DeclaringType.Assembly == typeof(GameObject).Assembly) continue;
			if (skip != null && Array.IndexOf(skip.Split(' '), f.Name) >= 0) continue;
			object v = f.GetValue(c);
			if (v is UnityEngine.Object o ? o == null : v == null)
			{
				v = Blank(f.FieldType, f.Name, c.gameObject, depth);
				if (v != null) f.SetValue(c, v);
				string key;
				if (v is GameObject lg && labels.TryGetValue(c.GetType().Name + "." + f.Name, out key)) Label(lg, key);
			}
			if (Array.IndexOf(names, f.Name) < 0) continue;
			if (v is GameObject g) Tap(g);
			if (v is GameObject[] a) foreach (var x in a) Tap(x);
		}
	}

	// Types Unity serializes, so a scene holds a value for them (empty arrays and lists).
	static bool Kept(Type t)
	{
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false)
			|| t.IsValueType && t.Namespace == "UnityEngine";
	}

	/// <summary>A text the scene shows (text_local with a key of the loc texts) on the object.</summary>
	public static GameObject Label(GameObject g, string key)
	{
		if (g.GetComponent<TextMesh>() == null) g.AddComponent<TextMesh>();
		g.AddComponent<text_local>().local_id = key;
		return g;
	}

	static object Blank(Type t, string name, GameObject owner, int depth)
	{
		if (t == typeof(string)) return "";
		if (t == typeof(GameObject)) return Obj(name, owner);
		if (t == typeof(Transform)) return Obj(name, owner).transform;
		if (t == typeof(Renderer)) t = typeof(SpriteRenderer);
		if (typeof(Component).IsAssignableFrom(t))
		{
			if (t.IsAbstract) return null;
			var g = Obj(name, owner);
			if (t.Namespace == "UnityEngine.UI") g.AddComponent<RectTransform>();
			var c = g.GetComponent(t) ?? g.AddComponent(t);
			if (c is TextMesh tm && tm.text == null) tm.text = "";
			if (c is MonoBehaviour && depth < 3) Fill(c, depth + 1);
			return c;
		}
		if (t == typeof(Sprite)) return Sprite();
		if (t == typeof(Texture2D)) return new Texture2D(1, 1);
		if (t == typeof(Gradient)) return new Gradient();
		if (t.IsArray && Kept(t.GetElementType())) return Array.CreateInstance(t.GetElementType(), 0);
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Kept(t.GetGenericArguments()[0])) return Activator.CreateInstance(t);
		if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
		{
			var o = Activator.CreateInstance(t);
			foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.GetValue(o) == null && (f.FieldType == typeof(string) || f.FieldType.IsArray || f.FieldType.IsGenericType))
					f.SetValue(o, Blank(f.FieldType, f.Name, owner, depth));
			return o;
		}
		return null;
	}
}
