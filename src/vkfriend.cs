/*
 * Fills the scroll list sc with VK friend cards through a chain of callbacks. friends.get stores
 * the friends, and friends.getAppUsers turns the matching friends into cards. The fox online query
 * then marks those cards online or offline, and apps.getFriendsList adds invite cards. Each
 * request starts in the previous callback, so a failed step ends the chain; reff is triggered on
 * at each stage and off when the last request returns or the first one fails.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;


public class vkfriend:MonoBehaviour
{
	public List<com.playGenesis.VkUnityPlugin.VKUser> friends = new List<com.playGenesis.VkUnityPlugin.VKUser> ();
	
	
	public com.playGenesis.VkUnityPlugin.VkApi vk;
	
	public scroll sc;
	public GameObject fcard;

	public GameObject but;
	public Animator reff;

	void Start ()
	{
		// Without the vk provider, the list is removed. Without a VkApi object in the scene,
		// nothing is requested.
		if (mt.provider == "vk") {
			com.playGenesis.VkUnityPlugin.VkApi VkApiObject = UnityEngine.Object.FindObjectOfType<com.playGenesis.VkUnityPlugin.VkApi> ();
			if (VkApiObject != null) {
				vk = VkApiObject.GetComponent<com.playGenesis.VkUnityPlugin.VkApi> ();
				string method = "friends.get?user_id=" + com.playGenesis.VkUnityPlugin.VkApi.currentToken.user_id + "&fields=photo_200";
				vk.Call (method, OnGetFriendsCompleted);
				reff.SetTrigger ("on");
			}
		} else {
			Destroy (gameObject);
		}
	}

	void OnGetAppUsers (com.playGenesis.VkUnityPlugin.VkResponseRaw arg1, object[] arg2)
	{
		if (arg1.ei == null) {
			Dictionary<string ,object> dict = Json.Deserialize (arg1.text) as Dictionary<string, object>;
			if (dict.Count > 0) {
				List<object> appUserIds = (List<object>)dict ["response"];
				// Sized to the app user count, so ids with no matching friend leave null slots.
				// For example, 3 ids with 2 matches gives two card ids and one null.
				string[] cardIds = new string[appUserIds.Count];
				int n = 0;
				foreach (object o in appUserIds) {
					foreach (com.playGenesis.VkUnityPlugin.VKUser user in friends) {
						if (user.id.ToString () == o.ToString ()) {

							friend_card fc = Instantiate (fcard, Vector3.zero, Quaternion.identity).GetComponent<friend_card> ();
							// SetOnline matches this vk_id-prefixed id against fox user names.
							fc.id = "vk_id" + user.id.ToString ();
							fc.NamePlayer.text = user.first_name + "\n" + user.last_name;
							fc.fid = user.id.ToString ();
							fc.urlToPhoto = user.photo_200;
							fc.transform.parent = sc.transform;
							cardIds [n] = fc.id;
							n++;
						}
					}
				}
				sc.OnEnable ();
				GetOnline (cardIds);
			}
		}
	}

	void GetOnline (string[] users)
	{
		reff.SetTrigger ("on");
		// SetOnline removes itself when it runs, so each GetOnline call gets one answer.
		mt.fox.OnGetUsersOnline += SetOnline;
		fox.GetUsersOnline (users);
	}

	void OnDestroy ()
	{
		if (mt.fox != null) {
			mt.fox.OnGetUsersOnline -= SetOnline;
		}
		if (mt.provider == "vk") {
			vk.StopCall ();
		}
	}

	void SetOnline ()
	{
		
		reff.SetTrigger ("on");
		mt.fox.OnGetUsersOnline -= SetOnline;
		
		// Every child of sc is expected to carry a friend_card.
		foreach (Transform c in sc.gameObject.transform) {
			
			friend_card fc = c.GetComponent<friend_card> ();
			foreach (fox.Users u in fox.UserList) {
				
				if (fc.id == u.Name) {
					fc.fid = u.id.ToString ();
					if (u.online) {
						fc.setOnline ();
					} else {
						fc.SetOffline ();
					}
					
				}
			}
		}
		
		sc.OnEnable ();
		
		
		// The invite list is requested only after online states are set, and asks for at most 10
		// entries from offset 0.
		vk.Call ("apps.getFriendsList?extended=1&count=10&offset=0&type=invite&fields=photo_200", OnGetFriendsCompleted2);
	}


	void OnGetFriendsCompleted (com.playGenesis.VkUnityPlugin.VkResponseRaw arg1, object[] arg2)
	{ 
		if (arg1.ei == null) {
			reff.SetTrigger ("on");
			
			Dictionary<string ,object> dict = Json.Deserialize (arg1.text) as Dictionary<string, object>;
			Dictionary<string, object> response = (Dictionary<string, object>)dict ["response"];
			
			List<object> list = (List<object>)response ["items"];
			
			foreach (object s in list) {
				friends.Add (com.playGenesis.VkUnityPlugin.VKUser.Deserialize (s));
			}

			// Sent only after friends is filled, since OnGetAppUsers looks up names and photos
			// there.
			vk.Call ("friends.getAppUsers?", OnGetAppUsers);
		} else {
			reff.SetTrigger ("off");
		}
	}

	void OnGetFriendsCompleted2 (com.playGenesis.VkUnityPlugin.VkResponseRaw arg1, object[] arg2)
	{
		reff.SetTrigger ("off");
		if (arg1.ei == null) {
			
			
			Dictionary<string ,object> dict = Json.Deserialize (arg1.text) as Dictionary<string, object>;
			Dictionary<string, object> response = (Dictionary<string, object>)dict ["response"];
			List<object> list = (List<object>)response ["items"];
			foreach (object s in list) {
				
				Dictionary<string ,object> d = (Dictionary<string, object>)s;
				friend_card fc = Instantiate (fcard, Vector3.zero, Quaternion.identity).GetComponent<friend_card> ();
				fc.id = "vk_id" + d ["id"];
				fc.NamePlayer.text = d ["first_name"] + "\n" + d ["last_name"];
				fc.fid = d ["id"].ToString ();
				// The photo field may be missing, in which case urlToPhoto stays unset.
				if (d.ContainsKey ("photo_200")) {
					
					fc.urlToPhoto = d ["photo_200"].ToString ();
				}
				fc.transform.parent = sc.transform;
				fc.invite = true;
			}
			sc.OnEnable ();
			
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
