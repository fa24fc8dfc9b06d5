using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Logging;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class connection : MonoBehaviour {
	
	public TextMesh debug;
	string inviteID;
	string acceptInviteID;
	
	bool create;
	public GameObject inviteManager;
	public GameObject billingManager;
	
	public int version;
	
	public string market;
	public string appstore;
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.gameObject);
		
		GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
		mt.LoadSoundSetting();
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		mt.LoadUserStat();
		StartCoroutine(downip());
		Timer.Instance.Init();
		
		Instantiate(billingManager, Vector3.zero, Quaternion.identity);
		
	} 
	
	void OnConnectionResult(GooglePlayConnectionResult result){
		if (result.code == GooglePlayConnectionResult.State.SUCCESS){
			if (!mt.online){
				mt.online = true;
				mt.LoadUserStat();
				
				fox.LeaveRoom();
				
				if (!create){
					Instantiate(inviteManager, Vector3.zero, Quaternion.identity);
					
					create = true;
					StartCoroutine(chekversion());
					PlayerPrefs.SetInt("googlePlay", 1);
				}
			}
			mt.online = true;
		} else {
			PlayerPrefs.SetInt("googlePlay", 0);
			mt.online = false;
			mt.LoadUserStat();
		}
	}
	
	IEnumerator chekversion(){
		WWW www = new WWW("https://studio.example/promotion/minifootv.txt");
		yield return www;
		if (www.error == null){
			if (int.Parse(www.text) > version){
				var dialog = AndroidDialog.Create(loc.get("update"), loc.get("new_version"), loc.get("update"), loc.get("offline"));
				dialog.ActionComplete += OnInvDialogComplete;
				mt.online = false;
			}
		
		}
	}
	
	IEnumerator downip(){
		WWW www = new WWW("https://studio.example/promotion/minihserver.txt");
		yield return www;
		if (www.error == null){
			mt.isSip = true;
			mt.sip = www.text;
		}
	}
	
	void OnInvDialogComplete(AndroidDialogResult result){
		switch(result){
			case AndroidDialogResult.YES: 
				#if UNITY_ANDROID
					mt.online = false;	
				#endif
	            break;
	           
	        case AndroidDialogResult.NO: 
				#if UNITY_ANDROID
					mt.online = false;
				#endif
	            break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
}
