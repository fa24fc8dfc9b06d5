/*
 * Builds every scene and prefab the game loads by name, and registers the builders with Host
 * through Build.Scene and Build.Prefab so that nothing is built until Host loads it. Each builder
 * places objects and sets the fields that matter. Components added through C or N join Build's
 * list, and after the builder returns, Build's Finish fills their unset public references with
 * blank objects and gives trigger boxes to the fields scripts test taps against. Program sets
 * FoxHost, FoxPort and PromoUrl before RegisterAll, and the builders read them each time they run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes (registration order = build index) and prefabs the game's code loads, built as the
/// Unity project holds them: the project's components with the fields a scene sets. The table is
/// 16x9 world units with the goals vorota1 (player1's, left) and vorota2 (right).
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Read when the inviteManager prefab is built and copied into fox.server.
	/// </summary>
	public static string FoxHost = "127.0.0.1";
	/// <summary>
	/// At 9933 nothing extra is added; any other value puts a FoxPort component carrying it on the
	/// inviteManager prefab.
	/// </summary>
	public static int FoxPort = 9933;
	/// <summary>
	/// CrossPromo takes this as given; GetApp keeps everything up to and including the last '/' and
	/// appends "banners/", so a URL ending in "/android/config.xml" gives one ending in
	/// "/android/banners/".
	/// </summary>
	public static string PromoUrl = "http://valratia.example/promotion/android/config.xml";

	/// <summary>
	/// O, C and N are shorthands: a blank object with a SpriteRenderer and an Animator, an add
	/// through Build.Add, or both. Components added with AddComponent directly are not on Build's
	/// list, so Finish never fills them.
	/// </summary>
	static GameObject O(string name, GameObject parent = null) { return Build.Obj(name, parent); }
	static T C<T>(GameObject g) where T : Component { return Build.Add<T>(g); }
	static T N<T>(string name, GameObject parent = null) where T : Component { return Build.Add<T>(O(name, parent)); }

	/// <summary>
	/// Scenes register first, and their order is the build index; prefabs follow. The tutorial
	/// scenes chain tutorial1 to tutorial2 to tutorial3, and the last has an empty next scene and
	/// the end flag set.
	/// </summary>
	public static void RegisterAll()
	{
		Build.Scene("logo", Logo);
		Build.Scene("main_menu", MainMenu);
		Build.Scene("game", Game);
		// The three store scenes share one builder and differ only in the SKUs listed.
		Build.Scene("store_inapp_money", () => Store(Billing_Manager.SKU.coins200, Billing_Manager.SKU.coins400k, Billing_Manager.SKU.startuppack,
			Billing_Manager.SKU.funnypack, Billing_Manager.SKU.premiumpack, Billing_Manager.SKU.totalpack));
		Build.Scene("store_inapp_hints", () => Store(Billing_Manager.SKU.aims50, Billing_Manager.SKU.aims200, Billing_Manager.SKU.aims500, Billing_Manager.SKU.aimsunlim));
		Build.Scene("store_inapp_gems", () => Store(Billing_Manager.SKU.fortune10, Billing_Manager.SKU.fortune30));
		Build.Scene("championship", Championship);
		Build.Scene("tutorial1", () => Tutorial(tutorial.eType.one, "tutorial2", false));
		Build.Scene("tutorial2", () => Tutorial(tutorial.eType.board, "tutorial3", false));
		Build.Scene("tutorial3", () => Tutorial(tutorial.eType.mega, "", true));
		Build.Scene("minigame", MiniGame);
		Build.Scene("editor", Editor);

		Build.Prefab("yesno", () => Win("yesno", false));
		Build.Prefab("ok", () => Win("ok", false));
		Build.Prefab("winInput", () => Win("winInput", true));
		// The four hint SKUs stand under one parent; each inapp_pattern's button is its own
		// object, which Finish taps through the inapp_pattern entry.
		Build.Prefab("InAppInGame", () => {
			var g = O("InAppInGame");
			foreach (var s in new[] { Billing_Manager.SKU.aims50, Billing_Manager.SKU.aims200, Billing_Manager.SKU.aims500, Billing_Manager.SKU.aimsunlim }) Inapp(s, g);
			return g;
		});
		Build.Prefab("GetPrizeDialog", PrizeDialogPrefab);
		Build.Prefab("GetApp", () => {
			var g = Win("GetApp", false);
			var w = C<CrossPromoWindow>(g);
			w.win = g.GetComponent<win>();
			w.baseUrl = PromoUrl.Substring(0, PromoUrl.LastIndexOf('/') + 1) + "banners/";
			return g;
		});
		Build.Prefab("inviteManager", () => {
			var g = O("inviteManager");
			var f = C<fox>(g);
			f.server = FoxHost;
			f.pingText = Build.Off(O("pingText", g)).AddComponent<UnityEngine.UI.Text>();
			f.roomText = Build.Off(O("roomText", g)).AddComponent<UnityEngine.UI.Text>();
			// global:: is needed because this class's own static field FoxPort hides the component
			// type of that name.
			if (FoxPort != 9933) g.AddComponent<global::FoxPort>().port = FoxPort;
			return g;
		});
		Build.Prefab("billingManager", () => {
			var g = O("billingManager");
			C<Billing_Manager>(g);
			C<iosBilling>(g);
			return g;
		});
		Build.Prefab("chatMessage", () => {
			var g = O("chatMessage");
			var m = C<chatMessage>(g);
			// Zone gives both fields tapped boxes tagged nameZone and photoZone; userIco reuses
			// the SpriteRenderer that O already added.
			m.userName = Zone("userName", "nameZone", g).AddComponent<TextMesh>();
			m.userIco = Zone("userIco", "photoZone", g).GetComponent<SpriteRenderer>();
			m.lineWidth = 0.35f;
			m.NormalWidth = 0.4f;
			return g;
		});
		Build.Prefab("LiderObj", () => {
			var g = O("LiderObj");
			var l = C<champLider>(g);
			l.width = 0.6f;
			l.minY = 1.6f;
			l.maxY = -2.2f;
			return g;
		});
		Build.Prefab("fcard", () => {
			// The online marker starts inactive.
			var c = N<friend_card>("fcard");
			c.online = Build.Off(O("online", c.gameObject));
			return c.gameObject;
		});
		// Only the star spot sits on layer 2; the mini-game spots stay on layer 0.
		Build.Prefab("star", () => Spot("star", "star", 0.3f, 2));
		Build.Prefab("circle", () => Spot("circle", "miniGameCircle", 0.8f, 0));
		Build.Prefab("hole", () => Spot("hole", "miniGameHole", 0.35f, 0));
		Build.Prefab("bonus", () => Spot("bonus", "miniGameBonus", 0.35f, 0));
	}

	/// <summary>
	/// An orthographic size of 5 shows y from -5 to 5 around the origin, which takes in the table's
	/// 9-unit height and its border centres at y ±5.
	/// </summary>
	static void Cam()
	{
		var g = O("Main Camera");
		g.tag = "MainCamera";
		g.transform.position = new Vector3(0, 0, -10);
		var c = g.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 5;
	}

	/// <summary>
	/// The connection object loads the two manager prefabs by the names registered in RegisterAll.
	/// </summary>
	static void Logo()
	{
		Cam();
		var l = N<logo>("logo");
		l.time = 2;
		l.scene = "main_menu";
		O("logoback");
		var c = N<connection>("connection");
		c.inviteManager = Resources.Load<GameObject>("inviteManager");
		c.billingManager = Resources.Load<GameObject>("billingManager");
		c.version = 1;
		N<ads>("ads");
		var v = N<valratia>("valratia");
		v.Lands = O("Lands", v.gameObject);
		v.Port = O("Port", v.gameObject);
		// These children are tapped here because valratia's tap entry names only its two ad
		// fields.
		foreach (var n in new[] { "sp_all", "sp_new", "sp_top", "obv_play", "obv_fb", "obv_caltaza", "iconGame" }) Build.Tap(O(n, v.Lands));
	}

	// Buttons stand under "menu": chatIn takes a tapped collider's parent for a message.
	static void MainMenu()
	{
		Cam();
		// The Mode arguments are bid, bidScore, id and parent; only the two championship modes
		// carry a nonzero id.
		var menu = O("menu");
		Mode(gameModes.emodes.ai, 100, 0, 0, menu);
		Mode(gameModes.emodes.twoplayers, 0, 0, 0, menu);
		Mode(gameModes.emodes.blitz, 500, 0, 0, menu);
		Mode(gameModes.emodes.blitzBids, 100, 0, 0, menu);
		Mode(gameModes.emodes.worlchamp, 0, 10, 1, menu);
		Mode(gameModes.emodes.worlchampBids, 0, 0, 2, menu);
		// controllerInnap shares the panel's object, whose btnCoins, btnHints and btnGems Finish
		// fills and taps.
		C<controllerInnap>(Panel().gameObject);
		var info = UserInfo();
		// The chat and the user info it opens share one chatUserInfo.
		var chat = N<chatIn>("chatIn");
		chat.idChat = "lobby";
		chat.messagePrefab = Resources.Load<GameObject>("chatMessage");
		chat.info = info;
		N<changeName>("changeName").winInstance = Resources.Load<GameObject>("winInput");
		var sg = O("sevenDays");
		var w = C<win>(sg);
		var sd = C<sevenDays>(sg);
		sd.win = w;
		w.tTitle = Build.Label(O("tTitle", sg), "daily_reward").GetComponent<TextMesh>();
		w.bYes = Build.Label(O("bYes", sg), "get");
		w.tYes = w.bYes.GetComponent<TextMesh>();
		// Seven days pair one-to-one with the seven gem counts below.
		sd.days = new dayFromSevenDays[7];
		for (int i = 0; i < 7; i++) sd.days[i] = N<dayFromSevenDays>("day" + (i + 1), sg);
		sd.countGemsFromDays = new[] { 1, 2, 3, 4, 5, 6, 10 };
		sd.animSlotMachine = N<slotMachine>("slotMachine");
		Build.Off(sd.animSlotMachine.gameObject);
		Build.Label(N<exit_but>("exit_but", menu).gameObject, "exit");
		var mc = N<menuChamps>("menuChamps");
		// Both openChamp entries get a trigger on their own object, because their tap entry is
		// ".".
		mc.ids = new[] { Champ("champ1day", 1, mt.eTypeGameFromStats.countchamp1day, mc.gameObject), Champ("champ7day", 2, mt.eTypeGameFromStats.countchamp7day, mc.gameObject) };
		AdButton("addCoinsFromAd", menu, addCoinsFromAd.Bonus.ebonus.money, 100);
		var cp = N<CrossPromo>("CrossPromo");
		cp.url = PromoUrl;
		cp.btnElement = O("btnElement", cp.gameObject);
		cp.btn = N<BtnSystem>("promo", cp.btnElement);
		cp.btn.isClickLock = true;
		cp.btn.isActive = true;
		// Finish leaves vkfriend's vk field empty, as the skips table lists it.
		var vf = N<vkfriend>("vkfriend");
		vf.sc = N<scroll>("friends", vf.gameObject);
		vf.fcard = Resources.Load<GameObject>("fcard");
		var vj = N<vkJoinGroup>("vkJoinGroup");
		vj.vkObj = O("vkObj", vj.gameObject);
		vj.joinObj1 = O("joinObj1", vj.vkObj);
		vj.joinObj2 = O("joinObj2", vj.vkObj);
		O("VkApi").AddComponent<com.playGenesis.VkUnityPlugin.VkApi>();
		C<RatemeController>(Build.Label(O("rateme", menu), "rate"));
		Button("tutorial", "tutorial1", menu, "tutorial");
		Button("minigame", "minigame", menu, null);
		// editor_lock is given the button it guards, which opens the editor scene.
		var ed = N<button>("editor", menu);
		ed.scene = "editor";
		C<editor_lock>(Build.Label(ed.gameObject, "formations")).but = ed;
		C<adTest>(O("adTest", menu)).isCB = true;
	}

	static void Game()
	{
		Cam();
		Table();
		// MSD's named sets carry art names and numbers, such as easy0 to easy13, while the second
		// sets stay unnamed.
		N<manager_fields>("field").fields = new[] { Build.Sprite(), Build.Sprite(), Build.Sprite() };
		var msd = N<MSD>("MSD");
		msd.Easy = Sprites(14, "easy"); msd.Flags = Sprites(43, "flags"); msd.PremiumS1 = Sprites(10, "premium"); msd.PremiumS2 = Sprites(10);
		msd.PseudoS1 = Sprites(4, "pseudo"); msd.PseudoS2 = Sprites(4); msd.S3dS1 = Sprites(13, "d3D"); msd.S3dS2 = Sprites(13);
		msd.mainSp = Sprites(3); msd.mainSh = Sprites(3);
		// main, a disabled AI, timer and streaming share one object.
		var mg = O("main");
		var m = C<main>(mg);
		var ai = C<AI>(mg);
		ai.enabled = false;
		ai.radius = 0.5f;
		ai.radiusball = 0.4f;
		ai.layer = 1;
		C<timer>(mg);
		var st = C<streaming>(mg);
		st.buffer_time = 0.2f;
		// main and streaming write to the same inactive debug text.
		m.debug = st.debug = Build.Off(O("debug", mg)).AddComponent<TextMesh>();
		m.debug.text = "";
		m.ball = Ball(0, 0).gameObject;
		// Ten pieces, created interleaved as player1_0, player2_0, player1_1 and so on, all at the
		// origin; both sides share tagIDs "0" to "4".
		for (int i = 0; i < 5; i++)
			foreach (var p in new[] { mt.eplayer.player1, mt.eplayer.player2 })
			{
				var f = Piece(p + "_" + i, p, 0, 0);
				C<manager_skin>(f.gameObject).skin = f.GetComponent<SpriteRenderer>();
				C<manager_position>(f.gameObject).tagID = i.ToString();
			}
		m.noiseGate = 0.1f;
		m.lobb = C<lobby>(Build.Off(O("lobby")));
		m.matc = C<match>(Build.Off(O("match")));
		// The three outcome labels start hidden; Finish fills revansButton and menuButton, taps
		// them, and labels them "rematch" and "menu".
		var e = N<endlevel>("EndLevel");
		e.userLeft = Build.Off(Build.Label(O("userLeft", e.gameObject), "user_left"));
		e.winner = Build.Off(Build.Label(O("winner", e.gameObject), "you_win"));
		e.loser = Build.Off(Build.Label(O("loser", e.gameObject), "you_lose"));
		e.revansAsk = Build.Off(O("revansAsk", e.gameObject));
		C<starBarEndGame>(e.gameObject).stars = Stars(e.gameObject);
		m.EndLevel = e;
		Build.Off(e.gameObject);
		// Each Bids call makes one option per value and leaves the panel inactive.
		m.bids = Bids("bids", new[] { 100, 500, 1000, 5000 });
		m.champbids = Bids("champbids", new[] { 10, 20, 50, 100 });
		var ch = N<chatsystem>("chat");
		ch.phrases = new[] { "Hi!", "Good luck!", "Nice shot!", "Oops!", "Good game!" };
		// Each phrase gets one button, tapped through chatsystem's entry.
		ch.phraseButtons = new GameObject[ch.phrases.Length];
		for (int i = 0; i < ch.phrases.Length; i++) ch.phraseButtons[i] = O("phrase" + i, ch.gameObject);
		ch.panel = Build.Off(O("panel", ch.gameObject));
		m.chat = ch;
		m.userInfo = UserInfo();
		N<debug_sys>("debug_sys");
		// The ball's view child shares the ball's Rigidbody2D with rot3D; spr[0] is the sprite and
		// spr[1] the blur layer, each paired with its own Animator.
		var bv = C<ballAnimAndBloor>(O("ballView", m.ball));
		bv.rig = m.ball.GetComponent<Rigidbody2D>();
		bv.imgs = Sprites(4);
		bv.spr = new[] { O("sp", bv.gameObject).GetComponent<SpriteRenderer>(), O("bloor", bv.gameObject).GetComponent<SpriteRenderer>() };
		bv.anim = new[] { bv.spr[0].GetComponent<Animator>(), bv.spr[1].GetComponent<Animator>() };
		var r3 = C<rot3D>(bv.gameObject);
		r3.rig = bv.rig;
		r3.obj = bv.spr[0].transform;
		C<posrot>(O("shadow", m.ball)).posFix = true;
		C<ZorederSprite>(bv.gameObject);
		N<applyRootMotion>("applyRootMotion");
		N<fixBlink>("fixBlink");
		N<base64>("base64");
		N<ever>("ever");
		// The four star spawn corners sit at x ±6 and y ±3.5, inside the table's borders.
		var sb = N<starBar>("starBar");
		sb.starsObj = Stars(sb.gameObject);
		sb.star = Resources.Load<GameObject>("star");
		sb.p1 = new Vector3(-6, -3.5f);
		sb.p2 = new Vector3(6, -3.5f);
		sb.p3 = new Vector3(-6, 3.5f);
		sb.p4 = new Vector3(6, 3.5f);
	}

	/// <summary>
	/// Store items stand at the root, and the back button gets the default "menu" label.
	/// </summary>
	static void Store(params Billing_Manager.SKU[] skus)
	{
		Cam();
		Panel();
		foreach (var s in skus) Inapp(s, null);
		Button("back", "main_menu");
	}

	/// <summary>
	/// The menus chain: champEnd leads to startChamp or champBonus, champBonus to startChamp, and
	/// startChamp to champLobby. Of the four, only champEnd's object stays active at load.
	/// </summary>
	static void Championship()
	{
		Cam();
		var info = UserInfo();
		var lob = N<champLobby>("champLobby");
		var sc = N<startChamp>("startChamp");
		var bon = N<champBonus>("champBonus");
		var end = N<champEnd>("champEnd");
		end.StartMenu = sc.gameObject;
		end.BonusMenu = bon.gameObject;
		end.cbonus = bon;
		end.users = new List<champLider>();
		// Ten place rows and the player's own row all share the scene's one chatUserInfo.
		for (int i = 1; i <= 10; i++) end.users.Add(Row("place" + i, end.gameObject, info));
		end.me = Row("me", end.gameObject, info);
		bon.NextMenu = sc.gameObject;
		sc.nextMenu = lob.gameObject;
		sc.button = O("button", sc.gameObject);
		sc.btnMesh = sc.button.AddComponent<TextMesh>();
		sc.day1Cost = 1000;
		sc.day7Cost = 5000;
		sc.errorText = Build.Off(O("errorText", sc.gameObject)).AddComponent<TextMesh>();
		sc.lockSpr = Build.Off(O("lockSpr", sc.gameObject));
		lob.LiderObj = Resources.Load<GameObject>("LiderObj");
		lob.OnlineList = O("OnlineList", lob.gameObject);
		lob.Top10List = O("Top10List", lob.gameObject);
		lob.Liders = O("Liders", lob.OnlineList);
		lob.LidersAll = O("LidersAll", lob.Top10List);
		lob.userInfo = info;
		lob.calendar = N<CalendarChamp>("calendar", lob.gameObject);
		lob.calendar.days = new dayCalendar[7];
		for (int i = 0; i < 7; i++) lob.calendar.days[i] = N<dayCalendar>("day" + (i + 1), lob.calendar.gameObject);
		lob.buttons1Day = Build.Off(O("buttons1Day", lob.gameObject));
		lob.buttons7Day = Build.Off(O("buttons7Day", lob.gameObject));
		// Championship matches play for score (worlchamp: bidScore, the server's championship score).
		lob.buttons = new List<gameModes> { Mode(gameModes.emodes.worlchamp, 0, 10, 3, lob.buttons1Day), Mode(gameModes.emodes.worlchamp, 0, 10, 4, lob.buttons7Day) };
		info.isGameScore = true;
		AdButton("addScoreFromAd", lob.gameObject, addCoinsFromAd.Bonus.ebonus.score, 10);
		Build.Off(lob.gameObject);
		Build.Off(sc.gameObject);
		Build.Off(bon.gameObject);
		Button("back", "main_menu");
	}

	/// <summary>
	/// The ball starts at (3, 0) and the two player1 pieces at (0, 0) and (-4, 2); rigs keeps that
	/// order: ball, first piece, second piece.
	/// </summary>
	static void Tutorial(tutorial.eType type, string next, bool end)
	{
		Cam();
		Table();
		var b = Ball(3, 0);
		var f1 = Piece("player1_0", mt.eplayer.player1, 0, 0);
		var f2 = Piece("player1_1", mt.eplayer.player1, -4, 2);
		b.isTutorial = f1.isTutorial = f2.isTutorial = true;
		var t = N<tutorial>("tutorial");
		t.type = type;
		t.nameNextScene = next;
		t.isEndTutiorial = end;
		t.mball = b.gameObject;
		t.obj1 = f1.gameObject;
		t.obj2 = f2.gameObject;
		t.rigs = new[] { b.GetComponent<Rigidbody2D>(), f1.GetComponent<Rigidbody2D>(), f2.GetComponent<Rigidbody2D>() };
		t.timer = Build.Off(O("timer", t.gameObject));
		t.buttons = Build.Off(O("buttons", t.gameObject));
		Button("menu", "main_menu", t.buttons);
	}

	/// <summary>
	/// The ball at (2, 0) and pieces at (-3, ±1.5) are all marked as local play.
	/// </summary>
	static void MiniGame()
	{
		Cam();
		Table();
		Ball(2, 0).isLocalGame = true;
		Piece("player1_0", mt.eplayer.player1, -3, -1.5f).isLocalGame = true;
		Piece("player1_1", mt.eplayer.player1, -3, 1.5f).isLocalGame = true;
		var s = N<spawFromMiniGame>("spawFromMiniGame");
		s.circle = Resources.Load<GameObject>("circle");
		s.hole = Resources.Load<GameObject>("hole");
		s.bonus = Resources.Load<GameObject>("bonus");
		s.endPanel = Build.Off(O("endPanel", s.gameObject));
		Button("menu", "main_menu", s.endPanel);
		var a = N<addSteps>("addSteps");
		// addSteps' button starts hidden; its tap entry still gives it a trigger.
		a.button = Build.Off(O("button", a.gameObject));
	}

	// The screen editor_lock opens: entries that reorder by drag.
	static void Editor()
	{
		// The entries are tapped here because animPosList has no tap entry.
		Cam();
		var l = N<animPosList>("list");
		l.transform.position = new Vector3(0, 1.55f, 0);
		l.speed = 0.2f;
		l.MyList = new GameObject[5];
		for (int i = 0; i < 5; i++) l.MyList[i] = Build.Tap(O("entry" + i, l.gameObject));
		Button("back", "main_menu");
	}

	// The table: borders round 16x9 with the goal mouths (y -1.5..1.5) open into the goals behind.
	static void Table()
	{
		// The top and bottom bars span x -10.5 to 10.5, with inner faces at y ±4.5. The side walls
		// at x ±9 are 2 wide and cover y 1.5 to 4.5 and -4.5 to -1.5, giving a 16-unit-wide field
		// with a mouth from -1.5 to 1.5. Back walls span 10 to 10.5, and each goal trigger spans
		// 8.6 to 10.0.
		Box("border", 0, 5, 21, 1);
		Box("border", 0, -5, 21, 1);
		foreach (int s in new[] { -1, 1 })
		{
			Box("border", s * 9, 3, 2, 3);
			Box("border", s * 9, -3, 2, 3);
			Box("border", s * 10.25f, 0, 0.5f, 3);
			Box(s < 0 ? "vorota1" : "vorota2", s * 9.3f, 0, 1.4f, 3).isTrigger = true;
		}
	}

	static BoxCollider2D Box(string tag, float x, float y, float w, float h)
	{
		// Box uses a bare GameObject with no sprite or Animator, and its tag equals its name.
		var g = new GameObject(tag);
		g.tag = tag;
		g.transform.position = new Vector3(x, y, 0);
		var b = g.AddComponent<BoxCollider2D>();
		b.size = new Vector2(w, h);
		return b;
	}

	static ball Ball(float x, float y)
	{
		// Radius 0.4, mass 0.5 and drag 1.2; the named sprite makes Show list the ball.
		var g = Body("ball", "ball", x, y, 0.4f, 0.5f, 1.2f);
		g.GetComponent<SpriteRenderer>().sprite = Build.Sprite("ball");
		C<id_stream>(g).id = "ball";
		return C<ball>(g);
	}

	static fishka Piece(string id, mt.eplayer p, float x, float y)
	{
		// Radius 0.5, mass 1 and drag 1.5; the tap child is a 0.45 trigger on layer 5, and the aim
		// lines and circle start hidden.
		var g = Body(id, "Player", x, y, 0.5f, 1, 1.5f);
		C<id_stream>(g).id = id;
		var f = C<fishka>(g);
		f.player = p;
		f.id = id;
		f.layer = 1;
		f.tap = O("tap", g);
		f.tap.layer = 5;
		var t = f.tap.AddComponent<CircleCollider2D>();
		t.radius = 0.45f;
		t.isTrigger = true;
		f.arrow = O("arrow", g);
		f.m_arrow = O("m_arrow", f.arrow);
		f.line = Build.Off(O("line", g)).AddComponent<LineRenderer>();
		f.line2 = Build.Off(O("line2", g)).AddComponent<LineRenderer>();
		f.l_circle = Build.Off(O("l_circle", g));
		var spin = N<system3DSkins>("skin3D", g);
		spin.name = "skin3D";
		spin.grad = 10;
		return f;
	}

	// A round body whose teleport clips ("on" out of a goal, "inHole") call the scripts' events.
	static GameObject Body(string name, string tag, float x, float y, float r, float mass, float drag)
	{
		var g = O(name);
		g.tag = tag;
		g.transform.position = new Vector3(x, y, 0);
		var rb = g.AddComponent<Rigidbody2D>();
		rb.mass = mass;
		rb.drag = drag;
		g.AddComponent<CircleCollider2D>().radius = r;
		var a = g.GetComponent<Animator>();
		// Both clips fire SetAnimIN, SetNewPos and SetAnimOut at 0.05, 0.25 and 0.45 seconds, in
		// that order.
		foreach (var t in new[] { "on", "inHole" })
		{
			a.AddEvent(t, 0.05f, "SetAnimIN");
			a.AddEvent(t, 0.25f, "SetNewPos");
			a.AddEvent(t, 0.45f, "SetAnimOut");
		}
		return g;
	}

	// A dialog whose answer buttons carry their texts.
	static GameObject Win(string name, bool input)
	{
		var g = O(name);
		var w = C<win>(g);
		w.isInput = input;
		// win's tap entry names bYes and bNo, so Finish gives both answer buttons trigger boxes.
		w.bYes = O("bYes", g);
		w.tYes = w.bYes.AddComponent<TextMesh>();
		w.bNo = O("bNo", g);
		w.tNo = w.bNo.AddComponent<TextMesh>();
		return g;
	}

	static chatUserInfo UserInfo()
	{
		var u = N<chatUserInfo>("userInfo");
		// but_addFriend is set here; Finish fills and taps battleButton and close.
		u.but_addFriend = O("but_addFriend", u.gameObject);
		u.but_addFriend_text = u.but_addFriend.AddComponent<TextMesh>();
		return u;
	}

	static GameObject PrizeDialogPrefab()
	{
		var g = Win("GetPrizeDialog", false);
		var d = C<PrizeDialog>(g);
		d.icons = ScriptableObject.CreateInstance<PrizeConfigIcons>();
		d.icons.icons = new List<PrizeConfigIcons.Icon>();
		// One icon per TypeProduct value, named with the enum's text.
		foreach (ProductItem.TypeProduct t in Enum.GetValues(typeof(ProductItem.TypeProduct)))
			d.icons.icons.Add(new PrizeConfigIcons.Icon { name = t.ToString(), type = t, icon = Build.Sprite() });
		return g;
	}

	static GameObject Zone(string name, string tag, GameObject parent)
	{
		// Tap adds a box because O's object has none; it is then resized to 1 by 0.3.
		var z = Build.Tap(O(name, parent));
		z.tag = tag;
		z.GetComponent<BoxCollider2D>().size = new Vector2(1, 0.3f);
		return z;
	}

	static GameObject Spot(string name, string tag, float r, int layer)
	{
		var g = O(name);
		g.tag = tag;
		g.layer = layer;
		g.GetComponent<SpriteRenderer>().sprite = Build.Sprite(name);
		var c = g.AddComponent<CircleCollider2D>();
		c.radius = r;
		c.isTrigger = true;
		// Spots are not tapped; only the circle gets a score text, set empty.
		if (tag == "miniGameCircle") O("score", g).AddComponent<TextMesh>().text = "";
		return g;
	}

	static InnapPanel Panel()
	{
		var p = N<InnapPanel>("InnapPanel");
		// These names match the three store scenes registered in RegisterAll.
		p.storeMoney = "store_inapp_money";
		p.storeHints = "store_inapp_hints";
		p.storeGems = "store_inapp_gems";
		return p;
	}

	static inapp_pattern Inapp(Billing_Manager.SKU s, GameObject parent)
	{
		var p = N<inapp_pattern>(s.ToString(), parent);
		p.id = s.ToString();
		p.sku = s;
		// Enum.Parse throws if iosBilling.SKU lacks the same name. Ids ending in "pack" are
		// one-time: coins200 is consumable, while funnypack is not.
		p.skuIOS = (iosBilling.SKU)Enum.Parse(typeof(iosBilling.SKU), s.ToString());
		p.button = p.gameObject;
		p.button_text = p.gameObject.AddComponent<TextMesh>();
		p.button_text.text = p.id;
		p.isConsume = !p.id.EndsWith("pack");
		p.isOneTime = !p.isConsume;
		return p;
	}

	static gameModes Mode(gameModes.emodes mode, int bid, int bidScore, int id, GameObject parent = null)
	{
		var g = N<gameModes>(mode.ToString(), parent);
		// The mode's integer value indexes this key array, so the enum's order must match it;
		// index 0 has an empty key.
		Build.Label(g.gameObject, new[] { "", "play_ai", "two_players", "blitz", "blitz_bids", "champ", "worlchamp", "worlchamp_bids" }[(int)mode]);
		g.mode = mode;
		g.bid = bid;
		g.bidScore = bidScore;
		g.id = id;
		return g;
	}

	static openChamp Champ(string name, int id, mt.eTypeGameFromStats type, GameObject parent)
	{
		var o = N<openChamp>(name, parent);
		Build.Label(o.gameObject, "champ");
		o.id = id;
		o.scene = "championship";
		o.typeGame = type;
		return o;
	}

	static champLider Row(string name, GameObject parent, chatUserInfo info)
	{
		var r = N<champLider>(name, parent);
		r.noadded = true;
		r.userInfo = info;
		return r;
	}

	static bids Bids(string name, int[] values)
	{
		var b = N<bids>(name);
		b.values = values;
		b.options = new GameObject[values.Length];
		for (int i = 0; i < values.Length; i++) b.options[i] = O("option" + i, b.gameObject);
		Build.Off(b.gameObject);
		return b;
	}

	/// <summary>
	/// The key defaults to "menu"; a null key leaves the button without a label.
	/// </summary>
	static void Button(string name, string scene, GameObject parent = null, string key = "menu")
	{
		var b = N<button>(name, parent);
		b.scene = scene;
		if (key != null) Build.Label(b.gameObject, key);
	}

	static SpriteRenderer[] Stars(GameObject parent)
	{
		var s = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			s[i] = O("star" + (i + 1), parent).GetComponent<SpriteRenderer>();
			// All three stars start black.
			s[i].color = new Color32(0, 0, 0, 255);
		}
		return s;
	}

	// Sprites named as the skins' art (name and number), blank.
	static Sprite[] Sprites(int n, string name = null)
	{
		var s = new Sprite[n];
		// For example, Sprites(3, "x") names x0, x1 and x2; a null name leaves them unnamed.
		for (int i = 0; i < n; i++) s[i] = Build.Sprite(name == null ? null : name + i);
		return s;
	}

	// A rewarded-ad button: its bonus, then a five-minute cooldown under its own timer name.
	static void AdButton(string name, GameObject parent, addCoinsFromAd.Bonus.ebonus bonus, int count)
	{
		// adController shares the button's object. Each button's own timer name keeps the two ad
		// buttons' cooldowns apart, and a count of 100 shows "+100".
		var ad = N<addCoinsFromAd>(name, parent);
		C<adController>(ad.gameObject);
		ad.button = ad.gameObject;
		ad.buttonText = ad.gameObject.AddComponent<TextMesh>();
		ad.timerName = name;
		ad.secondsToNew = 300;
		ad.textToBonus = "+" + count;
		ad.TypeBonus = new addCoinsFromAd.Bonus { bonus = bonus, count = count };
	}
}
