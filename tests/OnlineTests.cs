using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// A is the game in this process; B, the other player, is the host program in a child process.
public class OnlineTests
{
	FoxServer.Server server;
	Process b;
	readonly List<string> bOut = new List<string>();

	void Start(bool withB = true, string bPrefs = "")
	{
		// Both took today's daily reward already.
		string day = "s\tdaySevenDays\t" + DateTime.Now.ToString("MM/dd/yyyy") + "\n";
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, day);
		server = FoxServer.Server.Start(0);
		Fresh.Game(prefs, server.Port);
		Host.LoadScene("logo");
		if (!withB) return;
		string bp = Path.GetTempFileName();
		File.WriteAllText(bp, day + bPrefs);
		// B's system writes decimals with a comma, A's with a point.
		b = Fresh.Start(bOut, "UNITY_PREFS=" + bp, "FOX_PORT=" + server.Port, "LANG=de_DE.UTF-8");
	}

	void Stop()
	{
		if (b != null) b.Kill();
		server.Stop();
		Host.Reset();
	}

	void Say(string command) { b.StandardInput.WriteLine(command); }

	bool BSaid(string text) { lock (bOut) return bOut.Any(l => l.Contains(text)); }

	string BScreen()
	{
		int n;
		lock (bOut) n = bOut.Count;
		Say("screen");
		Until(() => { lock (bOut) return bOut.Skip(n).Any(l => l.StartsWith("scene:")); }, 2);
		Run(0.2f);
		lock (bOut) return string.Join("\n", bOut.Skip(n));
	}

	// Frames at real time while B runs (its clock and A's must agree), else as fast as the server answers.
	bool Until(Func<bool> done, float seconds = 20)
	{
		var clock = Stopwatch.StartNew();
		for (int n = 1; !done(); n++)
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Host.Step();
			Thread.Sleep(b == null ? 1 : Math.Max(0, (int)(n * 1000 / 60 - clock.ElapsedMilliseconds)));
		}
		return true;
	}

	// B's finger again, each 0.8 s, till what it does shows here (its turn or panel may come later than A's).
	float again;
	bool Again(string command)
	{
		if (Time.time > again) { Say(command); again = Time.time + 0.8f; }
		return true;
	}

	void Run(float seconds) { float end = Time.time + seconds; Until(() => Time.time >= end, 99); }

	void Menu()
	{
		Assert.True(Until(() => Application.loadedLevelName == "main_menu" && fox.isLogin));
		Run(0.1f);
	}

	void BothTap(string mode)
	{
		Say("wait 2.1");
		Say("tap " + mode);
		Menu();
		Commands.Run("tap " + mode);
	}

	[Fact]
	public void BlitzMirrorsShotsGoalAndChatAndGoesOnWithABotWhenTheOtherLeaves()
	{
		Start();
		try
		{
			BothTap("blitz");
			mt.like = 3;
			Assert.True(Until(() => mt.player != mt.eplayer.none && BSaid("Игрок:")));
			bool aFirst = mt.player == mt.eplayer.player1;
			Assert.True(BSaid(aFirst ? "Игрок: player2" : "Игрок: player1"));
			string start = BScreen();
			Assert.Contains("userName1: " + mt.user2.name, start);
			Assert.Contains("player1_0 (-6.80, 0.00)", start);
			// The first to kick pushes a piece; the second scores from a ball A places before the
			// first's goal, a piece behind it (on A's turn A's positions go over to B).
			var ball = GameObject.Find("ball").transform;
			var other = GameObject.Find(aFirst ? "player2_4" : "player2_0").transform;
			if (aFirst)
			{
				Commands.Run("drag player1_1 0 0.9");
				ball.position = new Vector3(-7.3f, -1, 0);
				other.position = new Vector3(-6.35f, -1, 0);
				Assert.True(Until(() => mt.player == mt.eplayer.player2));
			}
			// B's kick (right, or its keeper up, on its side) comes here mirrored. B swipes till its turn has come.
			Vector3 from = other.position;
			Assert.True(Until(() => Again(aFirst ? "drag player1_4 -0.9 0" : "drag player1_0 0 -0.9") && (other.position - from).magnitude > 0.1f));
			Assert.True(aFirst ? other.position.x < from.x - 0.05f : other.position.y < -0.05f);
			if (!aFirst)
			{
				Assert.True(Until(() => mt.player == mt.eplayer.player1));
				ball.position = new Vector3(7.3f, 1, 0);
				GameObject.Find("player1_4").transform.position = new Vector3(6.35f, 1, 0);
				Run(0.5f);
				Commands.Run("drag player1_4 -0.9 0");
			}
			Assert.True(Until(() => mt.scoreP1 + mt.scoreP2 == 1));
			Assert.Equal(aFirst ? 1 : 0, mt.scoreP2);
			// B's bubble shows for 3 s from when A's phrase comes, so B's screen is read from A's tap on.
			Commands.Run("tap phrase1");
			string screen = "";
			Assert.True(Until(() => (screen = BScreen()).Contains("score: " + mt.scoreP2 + ":" + mt.scoreP1) && screen.Contains("message: Good luck!")));
			Assert.Contains("likes: 3", screen);
			Say("tap phrase2");
			Assert.True(Until(() => mt.mscript.chat.message.text == "Nice shot!"));
			int likes = -1;
			Commands.Run("tap likeButton");
			mt.fox.OnGetUserStat += d => likes = d.GetInt("like");
			fox.GetUserStat(mt.user2.id);
			Assert.True(Until(() => likes == 1));
			// On to the end: B kicks on its turns; A pushes a piece after its kick-off, else scores as above.
			while (!mt.mscript.endgame)
			{
				Assert.True(Until(() => Again("drag player1_0 0 -0.9") && (mt.mscript.endgame || mt.player == mt.eplayer.player1 && !mt.findVel), 30));
				if (mt.mscript.endgame) break;
				bool score = mt.countkick > 0;
				if (score)
				{
					ball.position = new Vector3(7.3f, 1, 0);
					GameObject.Find("player1_4").transform.position = new Vector3(6.35f, 1, 0);
					Run(0.5f);
				}
				Commands.Run(score ? "drag player1_4 -0.9 0" : "drag player1_1 0 0.9");
				Assert.True(Until(() => mt.player != mt.eplayer.player1 || mt.mscript.endgame));
			}
			// A rematch asked on one side shows on the other; asked on both, both play again.
			Assert.True(Until(() => Again("tap revansButton") && mt.mscript.EndLevel.revansAsk.activeSelf));
			Commands.Run("tap revansButton");
			Assert.False(mt.mscript.EndLevel.gameObject.activeSelf || mt.mscript.endgame);
			Assert.True(Until(() => !BScreen().Contains("revansButton:")));
			Say("quit");
			Assert.True(Until(() => mt.mode == gameModes.emodes.ai));
			Assert.True(mt.mscript.GetComponent<AI>().enabled);
			Assert.True(mt.mscript.EndLevel.userLeft.activeSelf);
		}
		finally { Stop(); }
	}

	[Fact]
	public void BlitzWithoutAnOpponentPlaysAGuestBot()
	{
		Start(false);
		try
		{
			Menu();
			Commands.Run("tap blitz");
			Assert.True(Until(() => mt.mscript != null && mt.mscript.lobb.state.text == loc.get("find")));
			Run(44);
			Assert.Equal(gameModes.emodes.blitz, mt.mode);
			Run(2);
			Assert.Equal(gameModes.emodes.ai, mt.mode);
			Assert.True(mt.mscript.GetComponent<AI>().enabled && mt.mscript.startgame);
			Assert.Equal(mt.eplayer.player1, mt.player);
			Assert.StartsWith("Guest#", mt.mscript.lobb.state.text);
			Assert.Equal(500, mt.money);
		}
		finally { Stop(); }
	}

	[Fact]
	public void BidPanelsShowBothLevelsRefuseAStakeAboveTheCoinsAndChargeTheSmallerStake()
	{
		Start(true, "i\tlevel\t7\ni\tlevel_exp\t7\n");
		try
		{
			BothTap("blitzBids");
			var bids = mt.mscript.bids;
			Assert.True(Until(() => bids.gameObject.activeSelf));
			Assert.False(mt.mscript.startgame);
			Assert.Equal("1", bids.level1.text);
			Assert.Equal("7", bids.level2.text);
			// 5000 is above A's 1000 coins: refused, the mark stays.
			Commands.Run("tap option3");
			Assert.Contains("error", bids.options[3].GetComponent<Animator>().Triggers);
			Assert.Equal(bids.options[0].transform.position, bids.mark1.position);
			Commands.Run("tap option2");
			Assert.True(Until(() => Again("tap option1") && bids.mark2.position == bids.options[1].transform.position));
			Commands.Run("tap closeButton");
			Assert.True(bids.gameObject.activeSelf);
			Assert.True(Until(() => Again("tap closeButton") && !bids.gameObject.activeSelf));
			Assert.Equal(500, mt.bid);
			Assert.Equal(500, mt.money);
			Assert.True(mt.mscript.startgame && mt.player != mt.eplayer.none);
			Assert.Contains("moneyScoreText: 500", BScreen());
		}
		finally { Stop(); }
	}

	// B writes in the lobby chat; A opens B's profile from the message's photo and taps Battle.
	void Invite()
	{
		Say("wait 2.2");
		Say("type input Play with me");
		Say("tap button");
		Menu();
		Assert.True(Until(() => GameObject.Find("userIco") != null));
		Run(0.5f);
		Commands.Run("tap userIco");
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<chatUserInfo>().activButton));
		Commands.Run("tap battleButton");
		Assert.True(Until(() => BSaid("Получено приглашение") && mt.mscript.lobb.state.text == loc.get("waitfriend")));
	}

	[Fact]
	public void RefusedInvitationIsShownToTheInviter()
	{
		Start();
		try
		{
			Invite();
			Assert.Contains("tTitle: " + loc.get("invitation"), BScreen());
			Say("tap bNo");
			Assert.True(Until(() => mt.mscript.lobb.state.text == "Друг отказался"));
		}
		finally { Stop(); }
	}

	[Fact]
	public void AcceptedInvitationPutsBothInOneGameEndedByADialogWhenOneLeaves()
	{
		Start();
		try
		{
			Invite();
			Say("tap bYes");
			Assert.True(Until(() => mt.player != mt.eplayer.none && BSaid("Игрок:")));
			Assert.Equal(gameModes.emodes.friend, mt.mode);
			Assert.True(Until(() => BScreen().Contains("userName2: " + mt.user1.name)));
			Say("quit");
			Assert.True(Until(() => mt.mscript.endgame));
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<win>(), w => w.tTitle.text == loc.get("connectionuserlostTitle"));
			Assert.True(mt.mscript.EndLevel.userLeft.activeSelf);
		}
		finally { Stop(); }
	}
}
