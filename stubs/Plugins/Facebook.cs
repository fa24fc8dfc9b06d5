// Stand-in for the Facebook SDK for Unity: its MiniJSON (handed on to System.Text.Json) and the loader types IOSFacebookLoader uses.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public interface IFacebook
	{
	}

	public class IOSFacebook : MonoBehaviour, IFacebook
	{
	}

	public static class FBComponentFactory
	{
		public static T GetComponent<T> () where T : MonoBehaviour
		{
			T c = Object.FindObjectOfType<T> ();
			return c != null ? c : new GameObject ("UnityFacebookSDKPlugin").AddComponent<T> ();
		}
	}

	public sealed class FB
	{
		public abstract class CompiledFacebookLoader : MonoBehaviour
		{
			protected abstract IFacebook fb { get; }
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize (string json)
		{
			if (json == null) return null;
			// Malformed text throws JsonException here, while MiniJSON's own parser does not
			// throw.
			using (JsonDocument doc = JsonDocument.Parse (json)) return Value (doc.RootElement);
		}

		static object Value (JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object> ();
				foreach (JsonProperty p in e.EnumerateObject ()) d [p.Name] = Value (p.Value);
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object> ();
				foreach (JsonElement i in e.EnumerateArray ()) l.Add (Value (i));
				return l;
			case JsonValueKind.String: return e.GetString ();
			case JsonValueKind.Number:
				long n;
				return e.TryGetInt64 (out n) ? (object)n : e.GetDouble ();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
