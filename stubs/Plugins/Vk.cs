// Stand-in for the VK Unity plugin (com.playGenesis.VkUnityPlugin): an in-memory VK account read from the JSON file named by env VK_ACCOUNT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
	public class AccessToken
	{
		public string user_id;
	}

	public class VkError
	{
	}

	public class VkResponseRaw
	{
		public string text;
		public VkError ei;
	}

	public class VKUser
	{
		public long id;
		public string first_name, last_name, photo_200;

		public static VKUser Deserialize (object o)
		{
			Dictionary<string, object> d = (Dictionary<string, object>)o;
			object photo;
			return new VKUser { id = (long)d ["id"], first_name = (string)d ["first_name"], last_name = (string)d ["last_name"],
				photo_200 = d.TryGetValue ("photo_200", out photo) ? (string)photo : null };
		}
	}

	// Account file: {"user_id":1,"friends":[{"id":2,"first_name":"..","last_name":"..","photo_200":"..","app_user":true}],"groups":[78616012]}
	public class VkApi : MonoBehaviour
	{
		static VkApi instance;
		static AccessToken token;
		static List<Dictionary<string, object>> friends;
		static HashSet<long> groups;

		readonly List<Tuple<string, Action<VkResponseRaw, object[]>, object[]>> calls = new List<Tuple<string, Action<VkResponseRaw, object[]>, object[]>> ();

		public static VkApi VkApiInstance {
			get {
				if (instance == null) instance = new GameObject ("VkApi").AddComponent<VkApi> ();
				return instance;
			}
		}

		public static AccessToken currentToken {
			get {
				if (token == null) LoadAccount (Environment.GetEnvironmentVariable ("VK_ACCOUNT"));
				return token;
			}
		}

		public static void LoadAccount (string path)
		{
			token = new AccessToken ();
			friends = new List<Dictionary<string, object>> ();
			groups = new HashSet<long> ();
			if (string.IsNullOrEmpty (path)) return;
			Dictionary<string, object> acc = (Dictionary<string, object>)Json.Deserialize (File.ReadAllText (path));
			token.user_id = acc ["user_id"].ToString ();
			friends = ((List<object>)acc ["friends"]).Cast<Dictionary<string, object>> ().ToList ();
			foreach (object g in (List<object>)acc ["groups"]) groups.Add ((long)g);
		}

		void Awake ()
		{
			instance = this;
		}

		/// <summary>
		/// Nothing goes over the network: the call is queued and answered in the next Update from
		/// the loaded account, unlike the VK plugin, which sends the request to the VK API.
		/// </summary>
		public void Call (string method, Action<VkResponseRaw, object[]> callback, object[] args = null)
		{
			calls.Add (Tuple.Create (method, callback, args));
		}

		public void StopCall ()
		{
			calls.Clear ();
		}

		void Update ()
		{
			var now = calls.ToArray ();
			calls.Clear ();
			foreach (var c in now) c.Item2 (Answer (c.Item1), c.Item3);
		}

		static VkResponseRaw Answer (string url)
		{
			if (currentToken.user_id == null) return new VkResponseRaw { ei = new VkError () };
			string[] parts = url.Split ('?');
			Dictionary<string, string> q = parts.Length < 2 ? new Dictionary<string, string> () : parts [1].Split ('&').Where (p => p.Contains ("="))
				.Select (p => p.Split ('=')).ToDictionary (p => p [0], p => Uri.UnescapeDataString (p [1]));
			object response;
			switch (parts [0]) {
			case "friends.get":
				response = Items (friends);
				break;
			case "friends.getAppUsers":
				response = friends.Where (AppUser).Select (f => f ["id"]).ToList ();
				break;
			case "apps.getFriendsList":
				response = Items (friends.Where (f => !AppUser (f)).ToList ());
				break;
			case "groups.isMember":
				response = groups.Contains (long.Parse (q ["group_id"])) ? 1 : 0;
				break;
			case "groups.join":
				// The join only adds the id to the in-memory set; no VK group is joined.
				groups.Add (long.Parse (q ["group_id"]));
				response = 1;
				break;
			default:
				// Any method not listed above gets an error, though the real API serves many more.
				return new VkResponseRaw { ei = new VkError () };
			}
			return new VkResponseRaw { text = JsonSerializer.Serialize (new Dictionary<string, object> { { "response", response } }) };
		}

		static bool AppUser (Dictionary<string, object> f)
		{
			object a;
			return f.TryGetValue ("app_user", out a) && (bool)a;
		}

		static Dictionary<string, object> Items (List<Dictionary<string, object>> users)
		{
			return new Dictionary<string, object> { { "count", users.Count },
				{ "items", users.Select (u => u.Where (kv => kv.Key != "app_user").ToDictionary (kv => kv.Key, kv => kv.Value)).ToList () } };
		}
	}
}
