/*
 * Holds timing and room values passed in through static setters and, while isDebug is set,
 * rebuilds a text overlay every frame from them and from static state on mt. Turning isDebug off
 * clears the text once, because the toggle check runs before the redraw.
 */
using System;
using UnityEngine;

public class debug_sys : MonoBehaviour
{
	public TextMesh deb;
	
	public bool isDebug;
	public bool isDebugOld;
	
	public static float connectionTime;
	public static float pingTime;
	public static gameModes.emodes gameMode;
	public static gameModes.emodes fGameMode;
	public static GP_RTM_Room gPRoom;
	public static float lag;
	
	public static void SetTimeConnection(float connection_Time)
	{
		connectionTime = connection_Time;
	}
	
	public static void SetTimePing(float ping_Time)
	{
		pingTime = ping_Time;
	}
	
	public static void SetTimeLag(float lag_Time)
	{
		lag = lag_Time;
	}
	
	public static void SetRoomStatus(GP_RTM_Room status)
	{
		gPRoom = status;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isDebug != isDebugOld)
		{
			deb.text = string.Empty;
			isDebugOld = isDebug;
		}
		
		if (isDebug == true)
		{
			deb.text = string.Empty;
			
			gameMode = mt.mode;
			fGameMode = mt.fmode;
			
			deb.text += "Player: " + mt.player + "\n";
			deb.text += "Game Mode: " + gameMode + "\n";
			deb.text += "Force Game Mode: " + fGameMode + "\n";
			// The format forces at least two integer digits and one decimal, so 7.46 prints
			// "07.5"; the ping line below forces only one integer digit.
			deb.text += "Connection Time: " + connectionTime.ToString("#######00.0").Trim() + "\n";
			deb.text += "Ping Time: " + pingTime.ToString("#######0.0").Trim() + "\n";

			
			if (mt.mscript != null)
			{
				deb.text += "Start Game: " + mt.mscript.startgame + "\n";
				deb.text += "End Game: " + mt.mscript.endgame + "\n";
				
				deb.text += "Stream Instance: " + mt.mscript.GetComponent<streaming>().instance + "|" + streaming.connectOK + "\n";
			}
			
			// Shows one or two decimals: 1.5 prints "1.5" and 1.234 prints "1.23".
			deb.text += "LAG: " + lag.ToString("#######0.0#").Trim() + "\n";
			
			deb.text += "Max Goal: " + mt.maxGoals + "\n";
		}
	}
}
