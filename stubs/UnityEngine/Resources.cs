// Stand-in for Unity's UnityEngine.Resources, TextAsset and ScriptableObject: prefabs from Host.RegisterPrefab, text files from Resources/ beside the program.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static partial class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				var prefab = Host.Prefab(path);
				if (prefab != null) return prefab;
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				string dir = Path.GetDirectoryName(full);
				var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		// Image resources are not shipped: a sprite sheet loads as 12 blank frames (system3DSkins spins through them).
		public static T[] LoadAll<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite))
				return Enumerable.Range(0, 12).Select(i => (T)(Object)Sprite.Blank(path + "_" + i)).ToArray();
			// Only the asset at path itself is returned, unlike Unity, which loads every asset in
			// the folder at path.
			var one = Load<T>(path);
			return one != null ? new[] { one } : new T[0];
		}
	}

	public partial class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		/// <summary>
		/// Only the constructor runs, unlike Unity, which also calls Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}
}
