using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// A menu button that starts a match in its mode. The stake fields are set in the scene; a player
/// short of the coin bid goes to the money store. Championship buttons first tell the server
/// which button was pressed (fox.PushButtonChamp) and start once its PushChampData reply
/// names this button.
/// </summary>
public class gameModes : MonoBehaviour
{
	public enum emodes {none, ai, twoplayers, blitz, blitzBids, champ, worlchamp, worlchampBids, friend}

	public emodes mode;
	public bool isLocked;
	public int id;
	public int bid;
	public int bidScore;
	public int maxGoals = 3;
	// Matchmaking tier within the mode; mt.Layerlevel keeps modes apart as mode*100+layer.
	public int layer;

	bool waitChamp;

	void Update ()
	{
		if (Input.GetMouseButtonDown (0) && !isLocked && !mt.cliclLock && !waitChamp) {
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);
			if (hit.collider != null && hit.collider.gameObject == gameObject)
				Push ();
		}
	}

	void Push ()
	{
		if (mt.money < bid) {
			mt.sreturn.Add (Application.loadedLevelName);
			Application.LoadLevel ("store_inapp_money");
			return;
		}
		if (mt.fox != null && (mode == emodes.champ || mode == emodes.worlchamp || mode == emodes.worlchampBids)) {
			waitChamp = true;
			mt.fox.OnPushButtonChamp += OnPushButtonChamp;
			fox.PushButtonChamp (id);
		} else
			Play ();
	}

	void OnPushButtonChamp (SFSObject data)
	{
		if (data.GetInt ("buttonId") != id)
			return;
		mt.fox.OnPushButtonChamp -= OnPushButtonChamp;
		waitChamp = false;
		Play ();
	}

	void OnDestroy ()
	{
		if (mt.fox != null)
			mt.fox.OnPushButtonChamp -= OnPushButtonChamp;
	}

	void Play ()
	{
		mt.mode = mode;
		mt.bid = bid;
		mt.bidScore = bidScore;
		mt.maxGoals = maxGoals;
		mt.Layerlevel = (int)mode * 100 + layer;
		mt.noFind = false;
		Application.LoadLevel ("game");
	}
}
