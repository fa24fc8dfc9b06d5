/*
 * Streams a two-player networked match over a room connection: game code queues actions (kicks,
 * velocity snapshots, goals, turn ends, arrows, teleports, text macros and a session header) into
 * the static list ac. Every physics step SendData turns the whole queue into one
 * semicolon-separated text, compresses it with CLZF2, writes the bytes as comma-separated decimals
 * and hands the result to fox.Send. Incoming packets go the opposite way through ReciveData,
 * ParseActions and DecodePacket, which mirror the peer's object ids and coordinates, shift its
 * timestamps onto the local clock and pass them to the matching id_stream objects. A handshake
 * orders the start: once the room is active, connectOK macros repeat until a side answers with
 * initSession, and comparing the random toss values decides which side is player1. Two deadlines
 * checked in Update, pingTime and connectionTime, replace a silent or never-found opponent with a
 * bot profile in mode ai, or end a friend game.
 */
using System;
using System.Text;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class streaming : MonoBehaviour {

	/// <summary>
	/// UTF-8 encoder used by SendData to turn the outgoing text into bytes before compression;
	/// ParseActions declares its own local instance for decoding.
	/// </summary>
	private UTF8Encoding encoding;
	
	/// <summary>
	/// Seconds added to every received timestamp, so incoming actions are scheduled that much later
	/// than the peer's clock alone would place them; see the conversion in ParseActions.
	/// </summary>
	public float buffer_time;
	/// <summary>
	/// On-screen log text; ResetGameState overwrites it and the handshake appends to it.
	/// </summary>
	public TextMesh debug;

	/// <summary>
	/// Holds the last compressed packet; SendData replaces the 2048-byte array created in Start
	/// with the compressor's output.
	/// </summary>
	private byte[] data;
	/// <summary>
	/// Deadline by which a ping from the peer must arrive; each received ping moves it 15 s ahead
	/// and room status changes move it 30 s ahead. Update treats passing it during a running game
	/// as the peer having gone.
	/// </summary>
	private float pingTime;
	
	/// <summary>
	/// Creates the static queue, rolls toss and gives matchmaking 30 s before Update's connection
	/// timeout applies, then passes this component to fox.SetStream.
	/// </summary>
	void Start () {
		// ac is static, so this replaces whatever queue an earlier instance left behind.
		ac=new List<action>();	
		remover = new List<action>();
		rm = new action();
		data = new byte[2048];
		
		//добавляем случайный "текущний промежуток" на клиенте
		toss = UnityEngine.Random.Range(-100,100);
		
		//компрессия
		encoding = new UTF8Encoding();
		
		//Инициализация игры приминет входной поток
		
		connectionTime = Time.time +30.0f;
		// With timeOutCount at 0 the first connection timeout only grants a 15 s extension; see
		// Update.
		timeOutCount = 0;
		instance = false;
		// Cleared so the first connectOK from the peer triggers InitSession.
		connectOK =	false;
		
		//Инициализируем класс потоковой обработки событий сетевой игры
			fox.SetStream(GetComponent<streaming>());
	}
	
	/// <summary>
	/// Sends once per physics step, so everything queued since the previous step leaves in a single
	/// packet; nothing is sent when the queue is empty.
	/// </summary>
	void FixedUpdate () {
			SendData();
	}
	
	/// <summary>
	/// Handles the opponent leaving the room. Before the game ends, blitz, champ and worlchamp
	/// continue against a bot profile in mode ai, bid modes cancel bidding, and friend games end
	/// with a dialog that returns to the main menu. After the game ended, friend games end without
	/// the dialog and the timed modes call ResetGameState first. The same bot substitution appears
	/// in Update's ping timeout, so both places must change together.
	/// </summary>
	public void LeftUser()
	{
		if (!mt.mscript.endgame) {
			
			//1. Обработка пользователя выйшедшего после инициализации игры.
			if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.champ || mt.mode==gameModes.emodes.worlchamp) {
				
				mt.mscript.EndLevel.UserLeft(); //Notification
				
				// Lobby screen case: the bot takes the opponent's place and the stake is charged;
				// the championship screen case below does the same without RemoveMoney.
				if (mt.mscript.lobb.gameObject.activeSelf) {
					mt.mscript.lobb.SetUser();
					mt.SetUser2("Guest", string.Empty, 1, 0, 0, 0, 0, 0,1,manager_skin.etype.easy.ToString(),"bot");	
					mt.player=mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame=true;
					mt.scoreP1=0;
					mt.scoreP2=0;
					mt.RemoveMoney(mt.bid);
					mt.mscript.setAnimUserState(mt.player);
				}
				//Если чемпионат
				if (mt.mscript.matc.gameObject.activeSelf) {
					mt.mscript.matc.ResetState();
					mt.mscript.matc.SetConnState(loc.get("prepare"));
					mt.mscript.matc.SetConnected();
					mt.SetUser2("Guest", string.Empty, 1, 0, 0, 0, 0, 0,1,manager_skin.etype.easy.ToString(),"bot");	
					mt.player=mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame=true;
					mt.scoreP1=0;
					mt.scoreP2=0;
					mt.mscript.setAnimUserState(mt.player);
				}
				
				// Setting mode to ai here also means the bid and friend checks below no longer
				// match, so only one branch runs.
				fox.LeaveRoom();
				Stopet();
				mt.mode=gameModes.emodes.ai;
				mt.mscript.GetComponent<AI>().enabled=(true);
				timeOutCount = 0;
			}
			
			if (mt.mode == gameModes.emodes.blitzBids) {
				mt.mscript.bids.NoBids();
			}
			
			if (mt.mode == gameModes.emodes.worlchampBids) {
				mt.mscript.champbids.NoBids();
			}
			
			//2. Обработка пользователя выйшедшего во время игры.
			if (mt.mode == gameModes.emodes.friend) {
				mt.mscript.startgame=false;
				mt.mscript.endgame=true;
				mt.mscript.setAnimUserState(mt.eplayer.none);
				
				// Clearing each id_stream's pending actions and resetting its position stops the
				// replay of peer moves that were still scheduled.
				foreach (id_stream gost in mt.mscript.gos) {
					lock (gost.act)
					{
						gost.act.Clear();
					} 
					gost.ResetPosition();
				}
				
				fox.LeftRoom();
				
				mt.mscript.EndLevel.UserLeft(); //Notification
				Stopet();
				ads.counter = 0;
				
				var dialog = Instantiate(Resources.Load("ok"), Vector3.zero, Quaternion.identity) as GameObject;
				dialog.GetComponent<win> ().SetWin (loc.get ("connectionuserlostTitle"), loc.get ("connectionuserlostText"), true);
				// OnOK loads the main menu when the dialog is confirmed.
				dialog.GetComponent<win> ().OnResult+=OnOK;
			}
			
		} else {
			//Для полностью таймаутнутых игроков
			
			if (mt.mode == gameModes.emodes.friend) {
				mt.mscript.startgame=false;
				mt.mscript.endgame=true;
				mt.mscript.setAnimUserState(mt.eplayer.none);
				
				foreach (id_stream gost in mt.mscript.gos) {
					lock (gost.act)
					{
						gost.act.Clear();
					} 
					gost.ResetPosition();
				}
				
				fox.LeftRoom();
				
				mt.mscript.EndLevel.UserLeft(); //Notification
				Stopet();
				ads.counter = 0;
			}
			if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.champ || mt.mode==gameModes.emodes.worlchamp) {
				
				mt.mscript.EndLevel.UserLeft(); //Notification
				// ResetGameState clears scores, the outgoing queue and the pieces before the bot
				// profile is set up.
				ResetGameState();
				
				if (mt.mscript.lobb.gameObject.activeSelf) {
					mt.mscript.lobb.SetUser();
					mt.SetUser2("Guest", string.Empty, 1, 0, 0, 0, 0, 0,1,manager_skin.etype.easy.ToString(),"bot");	
					mt.player=mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame=true;
					mt.scoreP1=0;
					mt.scoreP2=0;
					mt.RemoveMoney(mt.bid);
					mt.mscript.setAnimUserState(mt.player);
				}
				//Если чемпионат
				if (mt.mscript.matc.gameObject.activeSelf) {
					mt.mscript.matc.ResetState();
					mt.mscript.matc.SetConnState(loc.get("prepare"));
					mt.mscript.matc.SetConnected();
					mt.SetUser2("Guest", string.Empty, 1, 0, 0, 0, 0, 0,1,manager_skin.etype.easy.ToString(),"bot");	
					mt.player=mt.eplayer.player1;
					mt.mscript.SetIco2();
					mt.mscript.startgame=true;
					mt.scoreP1=0;
					mt.scoreP2=0;
					mt.mscript.setAnimUserState(mt.player);
				}
				
				fox.LeaveRoom();
				Stopet();
				mt.mode=gameModes.emodes.ai;
				mt.mscript.GetComponent<AI>().enabled=(true);
				timeOutCount = 0;
			}
		}
	}
	
	 //Обработчик события нажания ОК
	 void OnOK(win.eresult res) {
		Application.LoadLevel ("main_menu");
	}
	
	/// <summary>
	/// Last room status handled; StatusRoom ignores a call with the same value, so a repeated
	/// notification neither restarts the timers nor the handshake.
	/// </summary>
	GP_RTM_Room old_st;
	/// <summary>
	/// Each waiting status updates the lobby text, pushes pingTime and connectionTime 30 s ahead
	/// and clears instance; ACTIVE starts the handshake once. Example: CONNECTING reported at
	/// Time.time 12 sets both deadlines to 42.
	/// </summary>
	public void StatusRoom(GP_RTM_Room status) {
		if (old_st != status) {
			// In friend games the auto-matching status is rewritten to INVITING on the passed
			// object, so the friend-wait branch below handles it instead.
			if (mt.fmode == gameModes.emodes.friend || mt.mode == gameModes.emodes.friend) {
				if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING) {
					status.status = GP_RTM_RoomStatus.ROOM_STATUS_INVITING;
				}
			}
			
			//---<Connecting to room>---
			if (status.status == GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT) {
				if (mt.mscript != null) {
					mt.mscript.lobb.state.text = "...";
				}
				
				pingTime = Time.time + 30.0f;
				connectionTime = Time.time + 30.0f;
				instance = false;
			}
			
			//---<Search for friends>---
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING) {
				if (mt.mscript != null) {
					mt.mscript.lobb.state.text = loc.get("find");
					
					if((mt.mode == gameModes.emodes.champ && !mt.mscript.matc.isLoser) || (mt.fmode == gameModes.emodes.champ && !mt.mscript.matc.isLoser)){
						mt.mscript.matc.SetConnState(loc.get("wait"));
					}
				}
				
				pingTime = Time.time + 30.0f;
				connectionTime = Time.time + 30.0f;
				instance = false;
			}
			
			//---<My friend refused to play with me>---
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_REFUSE) {
				if (mt.mscript != null) {
					mt.mscript.lobb.state.text = "Друг отказался";
				}
				// A refusal leaves the room without extending either deadline.
				fox.LeftRoom ();
				instance = false;
			}
			
			//---<Waiting for my friend>---
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_INVITING) {
				if (mt.mscript != null) {
					mt.mscript.lobb.state.text = loc.get("waitfriend");
				}
				
				pingTime = Time.time + 30.0f;
				connectionTime = Time.time + 30.0f;
				instance = false;
			}
			
			//---<Room setting up>---
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_CONNECTING) {
				if (mt.mscript != null) {
					mt.mscript.lobb.state.text = loc.get("connection");
				}
				
				pingTime = Time.time + 30.0f;
				connectionTime = Time.time + 30.0f;
				instance = false;
			}
			
			//---<Ready to start>---
			if (status.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE) {
				connectionTime = Time.time + 30.0f;
				pingTime = Time.time + 30.0f;
				
				// instance limits this setup to the first ACTIVE report; any waiting status clears
				// it again.
				if (!instance) {
					if (mt.mscript != null) {
						mt.mscript.lobb.state.text = loc.get("prepare");
						
						if((mt.mode == gameModes.emodes.champ && !mt.mscript.matc.isLoser) || (mt.fmode == gameModes.emodes.champ && !mt.mscript.matc.isLoser)){
							mt.mscript.matc.ResetState();
							mt.mscript.matc.SetConnState(loc.get("prepare"));
							mt.mscript.matc.SetConnected();
						}
					}
					
					// ResetGameState empties the outgoing queue, and Stopet cancels earlier
					// repeats so the InvokeRepeating below does not stack a second ConnectSend
					// timer.
					ResetGameState();
					Stopet();
					// Queues a connectOK macro three times a second until an initSession arrives
					// and ParseActions cancels the repeat.
					InvokeRepeating("ConnectSend",0.33333333f,0.33333333f);
					instance = true;
				}
			}
			old_st = status;
		}
	}
	
	public void ConnectSend()
	{
		// The peer answers its first connectOK with InitSession; see the macro branch of
		// ParseActions.
		AddActionMacro("connectOK:1:");
	}
	
	/// <summary>
	/// Returns scores, turn owner, second-player display, kick flags, the timeout counter, every
	/// id_stream and the star bar to their pre-match state. It also empties the outgoing queue, so
	/// actions queued before the call are never sent.
	/// </summary>
	public void ResetGameState()
	{
		debug.text="Сброс игровых параметров\n";
		print ("Сброс игровых параметров");
		
		mt.scoreP1=0;
		mt.scoreP2=0;
		
		lock (ac) {
			ac.Clear ();
		}
		mt.player=mt.eplayer.none;
		mt.mscript.userIco2.sprite=mt.mscript.defSp;
		mt.mscript.EndLevel.userIco2.sprite=mt.mscript.defSp;
		
		mt.mscript.SetLevelExp();
		mt.mscript.userName2.text="Player 2";
		mt.mscript.userLevel2.text="0";
		
		mt.countkick=0;
		mt.kick=false;
		mt.motion=false;
		mt.findVel=false;
		timeOutCount = 0;
		
		foreach (id_stream gost in mt.mscript.gos) {
			lock (gost.act)
			{
				gost.act.Clear();
			} 
			gost.ResetPosition();
		}
		
		starBar.instance.resetSystem ();
	}
	
	//Заполняем список событиями для отправки неокторым функциям
	public static void AddActionKick(string id,Vector3 vec,Vector3 pos)
	{
		// Each AddAction method fills only the fields SendData writes for its type and stamps
		// Time.time, which the receiver shifts onto its own clock.
		action sn = new action();
		sn.type=etype.kick;
		sn.id=id;
		sn.vec=vec;
		sn.pos=pos;
		sn.time=Time.time;
		
		lock (ac) {
			ac.Add(sn);
		}
	}
	
	public static void AddActionVelocity(string id,Vector3 vec,Vector3 pos)
	{
		action sn = new action();
		sn.type=etype.velocity;
		sn.id=id;
		sn.vec=vec;
		sn.pos=pos;
		sn.time=Time.time;
		
		lock (ac) {
			ac.Add(sn);
		}
	}
	
	public static void AddActionGoal(mt.eplayer player, int score)
	{
		action sn = new action();
		sn.type=etype.goal;
		sn.score=score;
		sn.player=player;
		sn.time=Time.time;
		
		lock (ac) {
			ac.Add(sn);
		}
	}
	
	public static void AddActionEndTurn(mt.eplayer player)
	{
		action sn = new action();
		sn.type=etype.endTurn;
		// SendData writes the current mt.player for endTurn, not this field.
		sn.player=player;
		sn.time=Time.time;
		
		lock (ac) {
			ac.Add(sn);
			
		}
		
		// The velocity snapshot of every id_stream queued right after the turn end lets the peer
		// receive final positions together with the turn change when both leave in the same
		// packet.
		foreach (id_stream gost in mt.mscript.gos) {
			AddActionVelocity(gost.id,gost.GetComponent<Rigidbody2D>().velocity,gost.transform.localPosition);
		}
		
	}
	
	public static void AddActionFoal()
	{
		action sn = new action();
		sn.type=etype.foal;
		sn.time=Time.time;
		
		lock (ac) {
			ac.Add(sn);
		}
	}
	
	public static void AddActionArrow(string id,Vector3 size, Vector3 rot)
	{
		action sn = new action();
		sn.type=etype.arrow;
		sn.id=id;
		// size goes into pos and rot into vec; SendData writes vec before pos, so on the wire the
		// rot pair comes first.
		sn.pos = size;
		sn.vec = rot;
		sn.time=Time.time;
		lock (ac) {
			ac.Add(sn);
		}
	}
	
	public static void AddActionTeleport(string id,Vector3 pos)
	{
		action sn = new action();
		sn.type=etype.teleport;
		sn.id=id;
		sn.pos=pos;
		sn.time=Time.time;
		
		ac.Add(sn);
	}
	
	public static void AddActionMacro(string macro)
	{
		action sn = new action();
		sn.type=etype.macro;
		// Macro text is colon-separated and read token by token by the peer, e.g. "ping:1:" splits
		// into ping, 1 and an empty token; it must not contain ';', which separates packet fields.
		sn.macro=macro;
		sn.time=Time.time;
		
		ac.Add(sn);
	}
	
	public void InitSession()
	{		
		// Announces this side's toss, profile and skin; its time field becomes the peer's baseline
		// snulltime.
		action sn = new action();
		sn.type=etype.initSession;
		sn.time=Time.time;
		
		ac.Add(sn);
	}
	
	public void UpdatePos()
	{
		// Runs every third of a second after the handshake, but only the player1 side sends
		// velocity snapshots, so piece positions stream from one side only.
		if(mt.player==mt.eplayer.player1){
			foreach (id_stream gost in mt.mscript.gos) {
				string id  = gost.id;
				Vector2 vel = gost.GetComponent<Rigidbody2D>().velocity;
				Vector3 pos = gost.transform.localPosition;
				AddActionVelocity(id, vel, pos);
			}
		}
	}
	
	public void PingUpdate()
	{
		// Sent every second; the peer moves its pingTime 15 s ahead on receipt.
		AddActionMacro("ping:1:");
	}
	
	void SendData()
	{				
		// Builds one text for the whole queue, each action as Action;type;fields;time;. Example: a
		// kick of ball with vec (1.5, -2) at pos (0, 3) queued at time 12.25 becomes
		// Action;kick;1.5;-2;0;3;ball;12.25;. Floats use the invariant culture so the decimal
		// point is always '.', matching the parsing in ParseActions.
		StringBuilder build = new StringBuilder(string.Empty);
		
		//Формирование данных для передачи
		foreach (action queued in ac) {
			build.Append("Action;");
			build.Append(queued.type+";");
			if((queued.type == etype.kick) || (queued.type == etype.velocity)){
				build.Append(queued.vec.x.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.vec.y.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.pos.x.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.pos.y.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.id + ";");
			}
			if(queued.type == etype.arrow){
				build.Append(queued.vec.x.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.vec.y.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.pos.x.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.pos.y.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.id + ";");
			}
			if(queued.type == etype.teleport){
				build.Append(queued.pos.x.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.pos.y.ToString(CultureInfo.InvariantCulture) + ";");
				build.Append(queued.id + ";");
			}
			if(queued.type == etype.goal){
				build.Append(queued.player + ";");
				build.Append(queued.score  + ";");
			}
			if(queued.type == etype.endTurn){
				// endTurn carries the current turn owner from mt.player.
				build.Append(mt.player + ";");
			}
			if(queued.type == etype.macro){
				build.Append(queued.macro  + ";");
			}
			if(queued.type == etype.initSession){
				// Field order here must match the offsets in ParseActions: toss at offset 2, name
				// at 3 through user id at 14, and the time that ends every action at 15.
				build.Append(toss  + ";");
				build.Append(mt.user1.name  + ";");

				build.Append(mt.user1.urlIco + ";");
				build.Append(mt.user1.level  + ";");
				build.Append(mt.user1.wins  + ";");
				build.Append(mt.user1.fwins  + ";");
				build.Append(mt.user1.goals  + ";");
				build.Append(mt.user1.countgames  + ";");
				build.Append(PlayerPrefs.GetString("type_skin")  + ";");
				build.Append(PlayerPrefs.GetInt("num_skin")  + ";");
				build.Append(PlayerPrefs.GetInt("num_base")  + ";");
				build.Append(PlayerPrefs.GetInt("pos_selected")  + ";");
				build.Append(mt.user1.id + ";");
			}
			
			build.Append(queued.time.ToString(CultureInfo.InvariantCulture) + ";");
		}
		
		if(build.Length>0)
		{
			//Сжатие, преобразование и отсылка
			data=CLZF2.Compress(encoding.GetBytes(build.ToString()));		
			fox.Send (ConvertByteDataToString(data));
		}
		
		lock (ac) {
			ac.Clear ();
		}
	}
	
	/// <summary>
	/// Writes each byte as an unsigned decimal joined by commas, e.g. {1, 200, 3} becomes
	/// "1,200,3"; an empty array gives an empty string.
	/// </summary>
	public static string ConvertByteDataToString(byte[] data)
	{
		StringBuilder build = new StringBuilder(string.Empty);
		
		for (int i=0;i<data.Length;i++)
		{
			if (i!=0)
			{
				build.Append(",");
			}
			build.Append(data[i]);
		}
		
		return build.ToString();
	}
	
	/// <summary>
	/// Reverses ConvertByteDataToString. Null input, or input that is empty once every "endofline"
	/// marker is removed, returns null.
	/// </summary>
	public static byte[] ConvertStringToByteData(string data)
	{
		if (data==null)
		{
			return null;
		}
		data=data.Replace("endofline",string.Empty);
		if (data.Equals(string.Empty))
		{
			return null;
		}
		
		string[] strs=data.Split(new char[]{","[0]});
		List<byte> list = new List<byte>();
		
		foreach (string str in strs)
		{
			int temp=Convert.ToInt32(str);
			// Negative numbers are read as signed bytes, e.g. -1 becomes 255; values outside
			// -256..255 leave 0..255 and make Convert.ToByte throw OverflowException, while
			// non-numeric text throws FormatException.
			int result = temp<0 ? 256+temp : temp;
			list.Add(Convert.ToByte(result));
		}
		
		return list.ToArray();
	}
	
	/// <summary>
	/// Cancels the three repeating sends; callers run it before leaving a room or restarting the
	/// handshake.
	/// </summary>
	public void Stopet()
	{
		CancelInvoke("UpdatePos");
		CancelInvoke("PingUpdate");
		CancelInvoke("ConnectSend");
	}
	
	//main event extention
	public void ReciveData(string data) {
		try
		{
			// A malformed number aborts the rest of the packet: actions parsed before it are
			// already applied, later ones are dropped. Other exception types are not caught here.
			ParseActions(data);
		}
		catch (FormatException) {}
		catch (OverflowException) {}
	}
	
	/// <summary>
	/// Any exception from byte parsing, decompression or UTF-8 decoding yields null, which callers
	/// treat as something to skip.
	/// </summary>
	private static string DecodePacket(UTF8Encoding encoding, string data)
	{
		try
		{
			return encoding.GetString(CLZF2.Decompress(ConvertStringToByteData(data)));
		}
		catch (Exception)
		{
			return null;
		}
	}
	
	/// <summary>
	/// Scans the decoded fields for each "Action" marker and reads the fields after it by fixed
	/// offsets, first checking that the last offset exists. The peer's view is mirrored: player1_n
	/// ids map to player2_n and back, and kick, velocity and arrow positions are negated. Each
	/// timestamp becomes nulltime + peerTime - snulltime + buffer_time; e.g. nulltime 10, snulltime
	/// 50, peer time 52.5 and buffer_time 0.2 give local time 12.7.
	/// </summary>
	private void ParseActions(string data) {

		UTF8Encoding encoding = new UTF8Encoding();
		string text = DecodePacket(encoding, data);
		if (text == null)
		{
			return;
		}
		
		string[] deData = text.Split(new char[]{';'});
		
		float time = 0.0f;
		
		for(int i=0;i<deData.Length;i++)
		{
			if(deData[i]=="Action" && i+1<deData.Length)
			{
				//Инициализация сессии
				if(deData[i+1]==etype.initSession.ToString() && i+15<deData.Length)
				{					
					CancelInvoke("ConnectSend");
					
					// Offsets follow SendData's initSession order: toss, name, urlIco, level,
					// wins, fwins, goals, countgames, skin type, skin number, base, position, user
					// id, time.
					int peerToss = int.Parse(deData[i+2]);
					print ("Параметр: "+peerToss.ToString ());
					
					// The higher toss plays first as player1; e.g. 37 against -12 makes this side
					// player1 and the peer player2.
					if(toss!=peerToss)
					{
						if(toss>peerToss)
						{
							mt.isFirst=true;
						}
						if (toss<peerToss)
						{
							mt.isFirst=false;
						}
						lock(debug)
						{
							debug.text+="Мы играем первые: "+mt.isFirst+" \n";
						}						
						
						print ("Мы играем первые: "+mt.isFirst);
						
						if (mt.isFirst)
						{
							mt.player=mt.eplayer.player1;
						}
						if(!mt.isFirst)
						{
							mt.player=mt.eplayer.player2;
						}
						print ("Игрок: "+mt.player);
						
						mt.mscript.setAnimUserState(mt.player);
						
						//Скин второго игрока
						mt.revPlayer=mt.player;
						// SetUser2 takes skin number and base before the skin type string, unlike
						// the wire order.
						mt.SetUser2(deData[i+3],deData[i+4],int.Parse(deData[i+5]),int.Parse(deData[i+6]),int.Parse(deData[i+7]),int.Parse(deData[i+8]),int.Parse(deData[i+9]),int.Parse(deData[i+11]),int.Parse(deData[i+12]),deData[i+10],deData[i+14]);
						mt.sName=mt.user2.name;
						
						foreach (id_stream gost in mt.mscript.gos) {
							if(gost.GetComponent<fishka>()!=null){
									if(gost.GetComponent<fishka>().player==mt.eplayer.player2){
											manager_skin.etype skint = manager_skin.etype.easy;
											string peerSkinType = deData[i+10];
											if(peerSkinType==manager_skin.etype.easy.ToString())skint=manager_skin.etype.easy;
											if(peerSkinType==manager_skin.etype.flags.ToString())skint=manager_skin.etype.flags;
											if(peerSkinType==manager_skin.etype.premium.ToString())skint=manager_skin.etype.premium;
											if(peerSkinType==manager_skin.etype.pseudo.ToString())skint=manager_skin.etype.pseudo;
											if(peerSkinType==manager_skin.etype.d3D.ToString())skint=manager_skin.etype.d3D;
											int skinNum =int.Parse(deData[i+11]);
											int baseNum =int.Parse(deData[i+12]);
											int pos =int.Parse(deData[i+13]);
											// If the peer's skin equals ours, its pieces are shown
											// with easy type; skin numbers 0 and 1 are swapped so
											// the sides differ, any other number is kept.
											if(skint.ToString()==PlayerPrefs.GetString("type_skin") && skinNum==PlayerPrefs.GetInt("num_skin")){
													int ownSkinNum = PlayerPrefs.GetInt("num_skin");
													if(ownSkinNum==0)skinNum=1;
													if(ownSkinNum==1)skinNum=0;
													skint=manager_skin.etype.easy;
											}
											
											gost.GetComponent<manager_skin>().SetSkin(skint, skinNum, baseNum);	
											// pos is the peer's pos_selected value, applied to its
											// pieces through SetReverPos.
											gost.GetComponent<manager_position>().SetReverPos(pos);
											
											mt.mscript.mini_skin2.SetSkin(peerSkinType,skinNum);
									}
							}
						}
						
						// The peer's send time of this initSession and our receive time form the
						// pair that every later timestamp is shifted by.
						snulltime=float.Parse(deData[i+15], CultureInfo.InvariantCulture);
						nulltime=Time.time;
						
						if(mt.mode==gameModes.emodes.friend){
							mt.bid=100;
							mt.maxGoals=3;
						}
						
						// A side that decides before the peer's connectOK sends its session now, ahead of its first position update.
						if(!connectOK){ InitSession(); connectOK=true; }
						// Position and ping streams start only after the handshake; Stopet cancels
						// them on leave.
						InvokeRepeating("UpdatePos",0.33333333f,0.33333333f);
						InvokeRepeating("PingUpdate",1.0f,1.0f);
						
						mt.mscript.startgame=true;
						
						//Начало разделения режимов
						mt.mscript.maxgoal=mt.maxGoals;
						mt.mscript.info.text=mt.mscript.maxgoal.ToString();
						
						if (mt.mode!=gameModes.emodes.worlchamp && mt.mode!=gameModes.emodes.worlchampBids)
						{
							// The custom format has literal spaces that group thousands, e.g.
							// 1500000 gives "1 500 000"; Trim removes leading spaces left by
							// unused digit places, so 100 gives "100".
							mt.mscript.moneyScoreText.text=mt.bid.ToString("# ### ###").Trim();
						}
						else
						{
							mt.mscript.moneyScoreText.text=mt.bidScore.ToString("# ### ###").Trim();	
							mt.mscript.moneyScoreRenderer.sprite=mt.mscript.moneyScoreSprite;
						}
						//Конец разделения режимов
						
						if(mt.mode==gameModes.emodes.worlchamp && mt.fmode==gameModes.emodes.worlchamp){
							fox.SetScoreChamp(mt.bidScore,false,true);
						}
						
						mt.mscript.Invoke("SetIco2",1);
						
						// Bid modes clear the turn owner and hold startgame false, so play waits
						// for bidding.
						if(mt.mode==gameModes.emodes.blitzBids){
							mt.player=mt.eplayer.none;
							mt.mscript.setAnimUserState(mt.player);
							mt.mscript.startgame=false;
						}
						if(mt.mode==gameModes.emodes.worlchampBids){
							mt.player=mt.eplayer.none;
							mt.mscript.setAnimUserState(mt.player);
							mt.mscript.startgame=false;
						}
						
						// Списывание средств со счёта
						if(mt.mode!=gameModes.emodes.blitzBids && mt.mode != gameModes.emodes.champ)	mt.RemoveMoney(mt.bid);
						
						mt.user2.likes=0;
						// Likes are reset locally and our own count is sent; the likes macro
						// branch below stores the peer's.
						AddActionMacro("likes:"+mt.like+":");
					}
					else
					{
						lock(debug.text)
						{
							debug.text+="Инициализация сессии провалена, повтор ... \n";
						}
						
						// Equal tosses leave the order undecided, so this side rolls again and
						// resends InitSession; the peer, seeing the same tie, does the same.
						toss=UnityEngine.Random.Range(-100,100);
						InitSession();
					}
				}
				//Запуск мяча
				if(deData[i+1]==etype.kick.ToString() && i+7<deData.Length)
				{
					// Negating the peer's vectors maps its side of the field onto ours; ids are
					// mirrored below, while ball keeps its id.
					Vector2 vec= new Vector2(float.Parse(deData[i+2], CultureInfo.InvariantCulture),float.Parse(deData[i+3], CultureInfo.InvariantCulture)) * -1;
					Vector2 kpos= new Vector2(float.Parse(deData[i+4], CultureInfo.InvariantCulture),float.Parse(deData[i+5], CultureInfo.InvariantCulture)) * -1;
					string id =deData[i+6];
					float atime = nulltime+float.Parse(deData[i+7], CultureInfo.InvariantCulture)-snulltime+buffer_time;
					time = atime;
					if(id=="player1_0"){AddActionIDStreem("player2_0",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player1_1"){AddActionIDStreem("player2_1",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player1_2"){AddActionIDStreem("player2_2",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player1_3"){AddActionIDStreem("player2_3",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player1_4"){AddActionIDStreem("player2_4",id_stream.eaction.kick,kpos,vec,atime);}
					
					if(id=="player2_0"){AddActionIDStreem("player1_0",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player2_1"){AddActionIDStreem("player1_1",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player2_2"){AddActionIDStreem("player1_2",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player2_3"){AddActionIDStreem("player1_3",id_stream.eaction.kick,kpos,vec,atime);}
					if(id=="player2_4"){AddActionIDStreem("player1_4",id_stream.eaction.kick,kpos,vec,atime);}
					
					if(id=="ball"){AddActionIDStreem("ball",id_stream.eaction.kick,kpos,vec,atime);}
				}
				//Обновление позиции
				if(deData[i+1]==etype.velocity.ToString() && i+7<deData.Length)
				{
					Vector2 vec= new Vector2(float.Parse(deData[i+2], CultureInfo.InvariantCulture),float.Parse(deData[i+3], CultureInfo.InvariantCulture)) *-1;
					Vector2 kpos= new Vector2(float.Parse(deData[i+4], CultureInfo.InvariantCulture),float.Parse(deData[i+5], CultureInfo.InvariantCulture)) *-1;
					string id =deData[i+6];
					float atime = nulltime+float.Parse(deData[i+7], CultureInfo.InvariantCulture)-snulltime+buffer_time;
					time = atime;
					if(id=="player1_0"){AddActionIDStreem("player2_0",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player1_1"){AddActionIDStreem("player2_1",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player1_2"){AddActionIDStreem("player2_2",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player1_3"){AddActionIDStreem("player2_3",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player1_4"){AddActionIDStreem("player2_4",id_stream.eaction.velocity,kpos,vec,atime);}
					
					if(id=="player2_0"){AddActionIDStreem("player1_0",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player2_1"){AddActionIDStreem("player1_1",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player2_2"){AddActionIDStreem("player1_2",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player2_3"){AddActionIDStreem("player1_3",id_stream.eaction.velocity,kpos,vec,atime);}
					if(id=="player2_4"){AddActionIDStreem("player1_4",id_stream.eaction.velocity,kpos,vec,atime);}
					
					if(id=="ball"){AddActionIDStreem("ball",id_stream.eaction.velocity,kpos,vec,atime);}
				}
				
				if(deData[i+1]==etype.arrow.ToString() && i+7<deData.Length)
				{
					// The first pair, sent from the action's vec, is passed unnegated in the vel
					// argument; the second, sent from pos, is negated and passed as pos.
					Vector3 size= new Vector2(float.Parse(deData[i+2], CultureInfo.InvariantCulture),float.Parse(deData[i+3], CultureInfo.InvariantCulture));
					Vector3 kpos= new Vector2(float.Parse(deData[i+4], CultureInfo.InvariantCulture),float.Parse(deData[i+5], CultureInfo.InvariantCulture)) * -1;
					string id =deData[i+6];
					float atime = nulltime+float.Parse(deData[i+7], CultureInfo.InvariantCulture)-snulltime+buffer_time;
					time = atime;
					if(id=="player1_0"){AddActionIDStreem("player2_0",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player1_1"){AddActionIDStreem("player2_1",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player1_2"){AddActionIDStreem("player2_2",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player1_3"){AddActionIDStreem("player2_3",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player1_4"){AddActionIDStreem("player2_4",id_stream.eaction.arrow,kpos,size,atime);}
					
					if(id=="player2_0"){AddActionIDStreem("player1_0",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player2_1"){AddActionIDStreem("player1_1",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player2_2"){AddActionIDStreem("player1_2",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player2_3"){AddActionIDStreem("player1_3",id_stream.eaction.arrow,kpos,size,atime);}
					if(id=="player2_4"){AddActionIDStreem("player1_4",id_stream.eaction.arrow,kpos,size,atime);}
					
					if(id=="ball"){AddActionIDStreem("ball",id_stream.eaction.arrow,kpos,size,atime);}
				}
				
				if(deData[i+1]==etype.teleport.ToString() && i+5<deData.Length)
				{
					// Teleport positions are not negated, and nvec passes a zero velocity.
					Vector2 vec= new Vector2(float.Parse(deData[i+2], CultureInfo.InvariantCulture),float.Parse(deData[i+3], CultureInfo.InvariantCulture));
					Vector2 nvec = Vector2.zero;
					string id =deData[i+4];
					float atime = nulltime+float.Parse(deData[i+5], CultureInfo.InvariantCulture)-snulltime+buffer_time;
					time = atime;
					if(id=="player1_0"){AddActionIDStreem("player2_0",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player1_1"){AddActionIDStreem("player2_1",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player1_2"){AddActionIDStreem("player2_2",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player1_3"){AddActionIDStreem("player2_3",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player1_4"){AddActionIDStreem("player2_4",id_stream.eaction.teleport,vec,nvec,atime);}
					
					if(id=="player2_0"){AddActionIDStreem("player1_0",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player2_1"){AddActionIDStreem("player1_1",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player2_2"){AddActionIDStreem("player1_2",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player2_3"){AddActionIDStreem("player1_3",id_stream.eaction.teleport,vec,nvec,atime);}
					if(id=="player2_4"){AddActionIDStreem("player1_4",id_stream.eaction.teleport,vec,nvec,atime);}
					
					if(id=="ball"){AddActionIDStreem("ball",id_stream.eaction.teleport,vec,nvec,atime);}
				}
				
				if(deData[i+1]=="goal" && i+4<deData.Length)
				{
					mt.eplayer player = mt.eplayer.none;
					// The peer's player1 is our player2 and the reverse; an unknown name leaves
					// none.
					if(deData[i+2] == mt.eplayer.player1.ToString()){player = mt.eplayer.player2;}
					if(deData[i+2] == mt.eplayer.player2.ToString()){player = mt.eplayer.player1;}
					int sc = int.Parse(deData[i+3]);
					float ntime = nulltime+float.Parse(deData[i+4], CultureInfo.InvariantCulture)-snulltime+buffer_time;
					time=ntime;
					AddGoal(player,sc,ntime);
				}
				
				if(deData[i+1]==etype.endTurn.ToString() && i+3<deData.Length)
				{
					mt.eplayer player = mt.eplayer.none;
					if(deData[i+2] == mt.eplayer.player1.ToString()){player = mt.eplayer.player2;}
					if(deData[i+2] == mt.eplayer.player2.ToString()){player = mt.eplayer.player1;}
					float ntime = nulltime+float.Parse(deData[i+3], CultureInfo.InvariantCulture)-snulltime+buffer_time;
					time=ntime;
					AddEndTurn(ntime,player);
				}
				
				if(deData[i+1]==etype.macro.ToString() && i+2<deData.Length)
				{
					// Every colon-separated token is checked, so one field can carry several
					// commands; commands with a value read it from the next token.
					string[] act =deData[i+2].Split(new char[]{':'});
					
					for(int j =0;j<act.Length;j++)
					{	
						if(act[j]=="connectOK")
						{
							// Only the first connectOK answers with InitSession; later ones are
							// ignored while connectOK stays true.
							if(!connectOK)
							{
								lock(debug.text)
								{
									debug.text+="Получено ОК - Инит сессии \n";
								}								
								InitSession();
								connectOK=true;
							}
						}
						
						if(act[j]=="revans"){ mt.mscript.Revans(); mt.mscript.EndLevel.Revans(); }
						if(act[j]=="ping"){ pingTime = Time.time + 15.0f;}
						
						if(act[j]=="chat" && j+1<act.Length){ mt.mscript.chat.ShowMessage(int.Parse(act[j+1])); }
						
						if(act[j]=="chatIn" && j+1<act.Length){
							if(mt.mscript.chat.isOn){
								// chatIn text uses the same comma-byte compression as packets;
								// text that fails to decode is dropped.
								string deline = DecodePacket(encoding, act[j+1]);
								if(deline!=null) mt.mscript.chat.ShowMessage(deline);
							}
						}
						
						if(act[j]=="bidPosition"){ 							
							int pos;
							// A missing or non-numeric value skips this token instead of throwing.
							if(j+1>=act.Length || !int.TryParse(act[j+1], out pos)) continue;
							if(mt.mode==gameModes.emodes.blitzBids) mt.mscript.bids.SetBidPlayer(2, pos);	
							if(mt.mode==gameModes.emodes.worlchampBids) mt.mscript.champbids.SetBidPlayer(2, pos);	
						}
						
						if(act[j]=="bidState"){ 
							string state = j+1<act.Length ? act[j+1] : string.Empty;
							if(state=="close"){
								if(mt.mode==gameModes.emodes.blitzBids) mt.mscript.bids.ClosePlayer2Bid();
								if(mt.mode==gameModes.emodes.worlchampBids) mt.mscript.champbids.ClosePlayer2Bid();
							}
						}
						
						if(act[j]=="likes"){ 
							int lik;
							if(j+1<act.Length && int.TryParse(act[j+1], out lik)) mt.user2.likes=lik;
						}
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Hands the action to every non-null id_stream whose id matches; an unknown id does nothing.
	/// </summary>
	public void AddActionIDStreem(string id, id_stream.eaction acti , Vector3 pos, Vector3 vel, float stime)
	{
		foreach (id_stream gost in mt.mscript.gos) {
			if(gost!=null){
					if (gost.id==id)
					{
						gost.AddAction(acti,pos,vel,stime);		
					}
			}
		}
	}
	
	/// <summary>
	/// Goals are scheduled on the ball's id_stream only.
	/// </summary>
	public void AddGoal(mt.eplayer player, int score, float stime)
	{
		foreach (id_stream gost in mt.mscript.gos) {
			if(gost!=null){
					if (gost.id=="ball")
					{
						gost.AddGoal(player, score, stime);		
					}
			}
		}		
	}
	
	/// <summary>
	/// Only stime reaches the ball; player is not passed on.
	/// </summary>
	public void AddEndTurn(float stime, mt.eplayer player)
	{
		foreach (id_stream gost in mt.mscript.gos) {
			if(gost!=null){
					if (gost.id=="ball")
					{
						gost.AddEndTurn(stime);		
					}
			}
		}
	}
	
	/// <summary>
	/// One queued outgoing action; which fields matter depends on type, as SendData shows, and
	/// arrow keeps rotation in vec and size in pos.
	/// </summary>
	public struct action{
		public etype type;
		public string id;
		public Vector3 vec;//velocity
		public Vector3 pos;//position
		public int score;
		public mt.eplayer player;
		public string macro;
		public float time;
		public bool remove;
	}
	
	/// <summary>
	/// Member names go on the wire via ToString and are compared the same way on receipt, so
	/// renaming a member changes the packet format.
	/// </summary>
	public enum etype
	{
		kick,
		velocity,
		goal,
		foal,
		initSession,
		endTurn,
		arrow,
		teleport,
		macro
	}
	
	public float timeRate= 0.05f;
	/// <summary>
	/// Outgoing queue shared by the static adders and SendData, emptied after each send.
	/// </summary>
	public static List<action> ac;
	private static List<action> remover;
	
	private static action rm;
	
	//Включаемый в тестирование промежуток
	public int toss;
	
	/// <summary>
	/// Local Time.time when the peer's initSession was parsed.
	/// </summary>
	public float nulltime;
	/// <summary>
	/// Peer's timestamp from that initSession.
	/// </summary>
	public float snulltime;
	/// <summary>
	/// True once the ACTIVE setup has run; waiting statuses set it back to false.
	/// </summary>
	public bool instance;
	
	/// <summary>
	/// Deadline for reaching a started game; Start, StatusRoom and FindMatch set it 30 s ahead, a
	/// first timeout 15 s ahead.
	/// </summary>
	public static float connectionTime;
	/// <summary>
	/// Extensions used so far: 0 allows one 15 s extension, above 0 the next timeout brings in the
	/// bot.
	/// </summary>
	public static int timeOutCount;
	
	/// <summary>
	/// True once this side has sent its initSession; FindMatch clears it.
	/// </summary>
	public static bool connectOK;
	
    /// <summary>
    /// Runs two watchdogs. In online modes with a game running, passing pingTime means the peer
    /// went silent: timed modes switch to a bot profile, friend games or noFind end with a dialog.
    /// Before a game starts, passing connectionTime first grants 15 s more, then replaces the
    /// missing opponent in blitz and champ, or refreshes the wait text in friend mode. Example:
    /// deadline 30 passed at 30.02 gives 45.02 and timeOutCount 1; still waiting after 45.02 brings
    /// in the bot.
    /// </summary>
    void Update () {	
		// ai and twoplayers are local modes and get no liveness check.
		if (mt.mode != gameModes.emodes.ai && mt.mode != gameModes.emodes.twoplayers) {			
			if (mt.mscript.startgame) {
				if (!mt.mscript.endgame)
				{
					if (Time.time > pingTime)
					{						
						// With noFind set this bot branch is skipped and the game ends in the
						// branch below.
						if (!mt.noFind) {
							//Обработка пользователя выйшедшего после инициализации игры.
							if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.champ || mt.mode==gameModes.emodes.worlchamp) {
								
								mt.mscript.EndLevel.UserLeft(); //Notification
								
								if (mt.mscript.lobb.gameObject.activeSelf) {
									mt.mscript.lobb.SetUser();
									mt.SetUser2("Guest", string.Empty, 1, 0, 0, 0, 0, 0,1,manager_skin.etype.easy.ToString(),"bot");	
									mt.player=mt.eplayer.player1;
									mt.mscript.SetIco2();
									mt.mscript.startgame=true;
									mt.scoreP1=0;
									mt.scoreP2=0;
									mt.RemoveMoney(mt.bid);
									mt.mscript.setAnimUserState(mt.player);
									lock(debug.text)
									{
											debug.text="Включение ИИ в блитце";
									}
								}
								//Если чемпионат
								if (mt.mscript.matc.gameObject.activeSelf) {
									mt.mscript.matc.ResetState();
									mt.mscript.matc.SetConnState(loc.get("prepare"));
									mt.mscript.matc.SetConnected();
									mt.SetUser2("Guest", string.Empty, 1, 0, 0, 0, 0, 0,1,manager_skin.etype.easy.ToString(),"bot");	
									mt.player=mt.eplayer.player1;
									mt.mscript.SetIco2();
									mt.mscript.startgame=true;
									mt.scoreP1=0;
									mt.scoreP2=0;
									mt.mscript.setAnimUserState(mt.player);
									lock(debug.text)
									{
											debug.text="Включение ИИ в чампе";
									}
								}
								
								fox.LeaveRoom();
								Stopet();
								mt.mode=gameModes.emodes.ai;
								mt.mscript.GetComponent<AI>().enabled=(true);
								timeOutCount = 0;
							}
						}
					
						//Обработка пользователя выйшедшего во время игры.
						if (mt.mode == gameModes.emodes.friend && mt.fmode == gameModes.emodes.friend || mt.noFind) {
							mt.mscript.startgame=false;
							mt.mscript.endgame=true;
							mt.mscript.setAnimUserState(mt.eplayer.none);
							
							foreach (id_stream gost in mt.mscript.gos) {
								lock (gost.act)
								{
									gost.act.Clear();
								} 
								gost.ResetPosition();
							}
							
							fox.LeftRoom();
							
							mt.mscript.EndLevel.UserLeft(); //Notification
							Stopet();
							ads.counter = 0;
							
							
							var dialog = Instantiate(Resources.Load("ok"), Vector3.zero, Quaternion.identity) as GameObject;
							dialog.GetComponent<win> ().SetWin (loc.get ("connectionuserlostTitle"), loc.get ("connectionuserlostText"), true);
							dialog.GetComponent<win> ().OnResult+=OnOK;
						}
					}
				}
			}
		}
					
		bool Pause=true;				
		if(Pause)
		{
			if(Time.time>connectionTime && !mt.mscript.startgame)
			{			
				if(mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.champ || mt.mode == gameModes.emodes.friend)
				{
					if(mt.mode == gameModes.emodes.blitz)
					{
						print ("Тут");
						if(timeOutCount>0)
						{
							//Если было слишком много запросов
							fox.LeaveRoom();
							ResetGameState();
							
							MSD msd = FindObjectOfType<MSD>(); 
							
							string tipe = PlayerPrefs.GetString("type_skin");
							manager_skin.etype ownSkinType = manager_skin.etype.easy;
							if(tipe==manager_skin.etype.easy.ToString())ownSkinType=manager_skin.etype.easy;
							if(tipe==manager_skin.etype.flags.ToString())ownSkinType=manager_skin.etype.flags;
							if(tipe==manager_skin.etype.premium.ToString())ownSkinType=manager_skin.etype.premium;
							if(tipe==manager_skin.etype.pseudo.ToString())ownSkinType=manager_skin.etype.pseudo;
							if(tipe==manager_skin.etype.d3D.ToString())ownSkinType=manager_skin.etype.d3D;
							int ownSkinNum = PlayerPrefs.GetInt("num_skin");
							int ba = PlayerPrefs.GetInt("num_base");
							
							// Integer Random.Range excludes its upper bound, so botSkin is a valid
							// index into msd.Easy.
							int botSkin = UnityEngine.Random.Range(0,msd.Easy.Length);
							int botBase = UnityEngine.Random.Range(0,msd.mainSh.Length);
							
							// Keeps the bot out of the player's own easy skin: e.g. with 4 easy
							// skins and own skin 3, a roll of 3 becomes 4 and wraps to 0.
							if(ownSkinType==manager_skin.etype.easy && ownSkinNum==botSkin){
										botSkin++;
										if(botSkin>=msd.Easy.Length){
												botSkin=0;
										}
							}
							
							foreach (id_stream gost in mt.mscript.gos) {
								lock (gost.act)
								{
									gost.act.Clear();
								}
								if(gost.GetComponent<fishka>()!=null){
										if(gost.GetComponent<fishka>().player==mt.eplayer.player2){													
												gost.GetComponent<manager_skin>().SetSkin(manager_skin.etype.easy, botSkin, botBase);
										}
								}
							}
							
							// Random guest profile in the initSession argument order: level 0,
							// wins and fwins 0-9, goals 0-24, countgames 8-14.
							mt.SetUser2("Guest#"+UnityEngine.Random.Range(0,100000) , string.Empty, 0,
							UnityEngine.Random.Range(0,10),UnityEngine.Random.Range(0,10),UnityEngine.Random.Range(0,25),UnityEngine.Random.Range(8,15),
							botSkin, botBase, manager_skin.etype.easy.ToString(),"bot");	
							
							mt.mscript.lobb.SetUser();
							mt.mscript.startgame=true;
							mt.mode=gameModes.emodes.ai;
							mt.mscript.GetComponent<AI>().enabled=(true);
							mt.player=mt.eplayer.player1;
							mt.mscript.setAnimUserState(mt.player);
							timeOutCount = 0;
							
							mt.mscript.SetIco2();
							mt.scoreP1=0;
							mt.scoreP2=0;
							
							mt.RemoveMoney(mt.bid);
					} else {
						connectionTime = Time.time + 15.0f;
						timeOutCount++;
					} 
					}
					// champ follows the same two-step rule; matc.SetUser shows the bot on the
					// championship screen, and no stake is charged here.
					if(mt.mode == gameModes.emodes.champ || mt.fmode == gameModes.emodes.champ)
					{
						if(timeOutCount>0)
						{
							//Если было слишком много запросов
							ResetGameState();
							fox.LeaveRoom();
							
							mt.mscript.matc.ResetState();
							mt.mscript.matc.SetConnState(loc.get("prepare"));
							mt.mscript.matc.SetConnected();
							
							mt.mode=gameModes.emodes.ai;
							mt.player=mt.eplayer.player1;
							mt.mscript.GetComponent<AI>().enabled = true;
							mt.mscript.setAnimUserState(mt.player);
							timeOutCount = 0;
							
							MSD msd = FindObjectOfType<MSD>(); 
							
							string tipe = PlayerPrefs.GetString("type_skin");
							manager_skin.etype ownSkinType = manager_skin.etype.easy;
							if(tipe==manager_skin.etype.easy.ToString())ownSkinType=manager_skin.etype.easy;
							if(tipe==manager_skin.etype.flags.ToString())ownSkinType=manager_skin.etype.flags;
							if(tipe==manager_skin.etype.premium.ToString())ownSkinType=manager_skin.etype.premium;
							if(tipe==manager_skin.etype.pseudo.ToString())ownSkinType=manager_skin.etype.pseudo;
							if(tipe==manager_skin.etype.d3D.ToString())ownSkinType=manager_skin.etype.d3D;
							int ownSkinNum = PlayerPrefs.GetInt("num_skin");
							int ba = PlayerPrefs.GetInt("num_base");
							
							int botSkin = UnityEngine.Random.Range(0,msd.Easy.Length);
							int botBase = UnityEngine.Random.Range(0,msd.mainSh.Length);
							
							if(ownSkinType==manager_skin.etype.easy && ownSkinNum==botSkin){
										botSkin++;
										if(botSkin>=msd.Easy.Length){
												botSkin=0;
										}
							}
							
							foreach (id_stream gost in mt.mscript.gos) {
								lock (gost.act)
								{
									gost.act.Clear();	
								}
								if(gost.GetComponent<fishka>()!=null){
										if(gost.GetComponent<fishka>().player==mt.eplayer.player2){													
												gost.GetComponent<manager_skin>().SetSkin(manager_skin.etype.easy, botSkin, botBase);
										}
								}
							}
							
							mt.SetUser2("Guest#"+UnityEngine.Random.Range(0,100000) , string.Empty, 0,
							UnityEngine.Random.Range(0,10),UnityEngine.Random.Range(0,10),UnityEngine.Random.Range(0,25),UnityEngine.Random.Range(8,15),
							botSkin, botBase, manager_skin.etype.easy.ToString(),"bot");	
							
							mt.mscript.matc.SetUser();
							
							mt.mscript.SetIco2();
							mt.scoreP1=0;
							mt.scoreP2=0;
					} else {
						connectionTime = Time.time + 15.0f;
						timeOutCount++;
					} 
					
						} if(mt.mode == gameModes.emodes.friend && !mt.mscript.lobb.Dismiss) {
						mt.mscript.lobb.state.text = "Долгое ожидание";
						connectionTime = Time.time + 30.0f;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts a new random match: resets the 30 s deadline, leaves any current room and clears
	/// connectOK so the next handshake sends InitSession again. A Layerlevel of 0 is raised to 1
	/// before it is passed to fox.RandGame.
	/// </summary>
	public static void FindMatch()
	{
		connectionTime = Time.time + 30.0f;
		fox.LeaveRoom ();
		connectOK=false;
		
		if (mt.Layerlevel == 0) {
				mt.Layerlevel = 1;
		}
			
		fox.RandGame(mt.Layerlevel);
	}
}
