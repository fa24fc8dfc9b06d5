using System.Collections.Generic;
using UnityEngine;
using com.playGenesis.VkUnityPlugin;
using Facebook.MiniJSON;

public class vkJoinGroup : MonoBehaviour
{
	public GameObject vkObj;
	public GameObject allObj;
	public GameObject joinObj1;
	public GameObject joinObj2;
	public bool isVk;
	public bool isCheck1;
	public bool isCheck2;
	public bool isJoin1;
	public bool isJoin2;

	void Start ()
	{
		string provider = PlayerPrefs.GetString ("autologin", string.Empty);
		if (provider == "vk") {
			vkObj.SetActive (true);
			allObj.SetActive (false);
			isVk = true;
		} else {
			vkObj.SetActive (false);
			allObj.SetActive (true);
		}
		if (isVk) {
			CheckGroup1 ();
			CheckGroup2 ();
		}
	}
	public void CheckGroup1 ()
	{
		VkApi.VkApiInstance.Call ("groups.isMember?group_id="+113547663+"&user_id=" + VkApi.currentToken.user_id, isMember1);
	}

	void OnJoinGroup1 (VkResponseRaw arg1, object[] arg2)
	{
		if (arg1.ei == null) {
			print (arg1.text);
			Dictionary<string ,object> dict = Json.Deserialize (arg1.text) as Dictionary<string, object>;
			if (dict ["response"].ToString () == "1")
				isJoin1 = true;
			
			else
				isJoin1 = false;
			
		}
		
	}
	void OnJoinGroup2 (VkResponseRaw arg1, object[] arg2)
	{
		if (arg1.ei == null) {
			print (arg1.text);
			Dictionary<string ,object> dict = Json.Deserialize (arg1.text) as Dictionary<string, object>;
			if (dict ["response"].ToString () == "1")
				isJoin2 = true;
			
			else
				isJoin2 = false;
			
		}
		
	}

	void isMember1 (VkResponseRaw arg1, object[] arg2)
	{
		if (arg1.ei == null) {
			Dictionary<string ,object> dict = Json.Deserialize (arg1.text) as Dictionary<string, object>;
		
			if (dict ["response"].ToString () == "1")
				isJoin1 = true;

			else
				isJoin1 = false;

			isCheck1 = true;
		}

	}

	public void CheckGroup2 ()
	{
		VkApi.VkApiInstance.Call ("groups.isMember?group_id="+78616012+"&user_id=" + VkApi.currentToken.user_id, isMember2);
	}

	void isMember2 (VkResponseRaw arg1, object[] arg2)
	{
		if (arg1.ei == null) {
			print (arg1.text);
			Dictionary<string ,object> dict = Json.Deserialize (arg1.text) as Dictionary<string, object>;
			
			if (dict ["response"].ToString () == "1")
				isJoin2 = true;
			
			else
				isJoin2 = false;
			
			isCheck2 = true;
		}
		
	}


	public void JoinGroup1 ()
	{
		VkApi.VkApiInstance.Call ("groups.join?group_id="+113547663, OnJoinGroup1);
	}

	public void JoinGroup2 ()
	{
		VkApi.VkApiInstance.Call ("groups.join?group_id="+78616012, OnJoinGroup2);
	}

	void Update ()
	{
	
		if (Input.GetMouseButtonDown (0)) {
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);
			if (hit.collider != null) {
				GameObject go = hit.collider.gameObject;

				if (go == joinObj1) {
					go.GetComponent<Animator> ().SetTrigger ("push");
					if (isCheck1) {
						
			
						if (!isJoin1) {
							GameObject popup = Instantiate (Resources.Load ("yesno"), Vector3.zero, Quaternion.identity) as GameObject;
							popup.GetComponent<win> ().SetWin ("Вступление в сообщество", "Вступить в сообщество\nMini Hockey?");
							popup.GetComponent<win> ().OnResult += YesNO1;
						} else {
							#if UNITY_EDITOR
							Application.OpenURL ("https://vk.example/sportsgame");
							#elif UNITY_WEBPLAYER
							
							#elif UNITY_IOS
							Application.OpenURL ("https://vk.example/sportsgame");
							#elif UNITY_ANDROID
							Application.OpenURL ("https://vk.example/sportsgame");
							#elif UNITY_STANDLONE_WIN
							Application.OpenURL ("https://vk.example/sportsgame");
							#endif		
							
							
							
						}
					}
				}
				if (go == joinObj2) {
					go.GetComponent<Animator> ().SetTrigger ("push");
					if (isCheck2) {
						
			
						if (!isJoin2) {
							GameObject popup = Instantiate (Resources.Load ("yesno"), Vector3.zero, Quaternion.identity) as GameObject;
							popup.GetComponent<win> ().SetWin ("Вступление в сообщество", "Вступить в сообщество\nИгры ВКонтакте?");
							popup.GetComponent<win> ().OnResult += YesNO2;
						} else {
							#if UNITY_EDITOR
							Application.OpenURL ("https://vk.com/vkgames");
							#elif UNITY_WEBPLAYER
							
							#elif UNITY_IOS
							Application.OpenURL ("https://vk.com/vkgames");
							#elif UNITY_ANDROID
							Application.OpenURL ("https://vk.com/vkgames");
							#elif UNITY_STANDLONE_WIN
							Application.OpenURL ("https://vk.com/vkgames");
							#endif
							
							
							
							
						}
					}
				}

				
			}
		}
	}

	void YesNO1 (win.eresult obj)
	{
		if (obj == win.eresult.ok) {
			JoinGroup1 ();
		}
	}
	void YesNO2 (win.eresult obj)
	{
		if (obj == win.eresult.ok) {
			JoinGroup2 ();
		}
	}
}
