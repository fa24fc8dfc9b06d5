/*
 * Checks chat, profiles, friends and name changes, using the host game together with raw SmartFox
 * clients on one local server. Boot starts the server, clears got and brings the host to a
 * logged-in main menu with today's reward marked taken. Raw registers another player, whose
 * extension answers and invitations land in got from the network thread, which is why every access
 * locks it. Ext builds a request from key and value pairs, Got searches what came back, and Until
 * steps frames for up to 5 s of real time and fails the test if the condition never holds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

public class SocialTests
{
	// What the raw clients got from the server: extension answers (with their cmd) and invitations.
	static readonly List<ISFSObject> got = new List<ISFSObject>();

	// A server and the host at the main menu, logged in, with today's reward taken.
	internal static FoxServer.Server Boot(int champSeconds = 0)
	{
		var s = FoxServer.Server.Start(0, champSeconds);
		// got is static and shared by every raw client, so it is cleared for each new server.
		lock (got) got.Clear();
		Fresh.Game(Path.GetTempFileName(), s.Port);
		// Today's date keeps the daily reward window from opening over the menu.
		PlayerPrefs.SetString("daySevenDays", DateTime.Now.ToString("MM/dd/yyyy"));
		Host.LoadScene("logo");
		Until(() => Application.loadedLevelName == "main_menu" && mt.user1.id != null);
		return s;
	}

	// Steps frames (real time passing for the server's answers) until c holds, at most 5 s.
	internal static void Until(Func<bool> c)
	{
		var w = Stopwatch.StartNew();
		while (!c() && w.ElapsedMilliseconds < 5000) { Host.Step(); Thread.Sleep(1); }
		// The condition is checked once more after the loop, so a timeout fails here.
		Assert.True(c());
	}

	internal static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	internal static void Tap(GameObject g)
	{
		// A press and then a release at the object's position, each followed by two frames, make
		// one click.
		foreach (bool held in new[] { true, false }) { Host.MouseWorld(g.transform.position, held); Host.Step(); Host.Step(); }
	}

	// Another player: a raw client registered with a login of its own (photos are kept by login), name and a 3x2 photo.
	internal static (SmartFox, string) Raw(int port, string name)
	{
		var sf = new SmartFox();
		var p = new SFSObject();
		p.PutUtfString("evt", "reg");
		p.PutUtfString("name", name);
		p.PutByteArray("photo", new ByteArray(new Texture2D(3, 2).EncodeToPNG()));
		string me = null;
		// Each client logs in with a fresh GUID and sends reg, with the name and photo, in the
		// login parameters.
		sf.AddEventListener(SFSEvent.CONNECTION, e => sf.Send(new LoginRequest(Guid.NewGuid().ToString("N"), "", "MiniFootbal", p)));
		// The login the server actually assigned is read back from the user's name.
		sf.AddEventListener(SFSEvent.LOGIN, e => me = ((Sfs2X.Entities.User)e.Params["user"]).Name);
		sf.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => { var o = (ISFSObject)e.Params["params"]; o.PutUtfString("cmd", (string)e.Params["cmd"]); lock (got) got.Add(o); });
		sf.AddEventListener(SFSEvent.INVITATION, e => { var o = new SFSObject(); o.PutUtfString("cmd", "invitation"); lock (got) got.Add(o); });
		sf.Connect(new ConfigData { Port = port, Zone = "MiniFootbal" });
		var w = Stopwatch.StartNew();
		while (me == null && w.ElapsedMilliseconds < 5000) Thread.Sleep(1);
		return (sf, me);
	}

	internal static void Ext(SmartFox sf, string cmd, params object[] kv)
	{
		var o = new SFSObject();
		// kv alternates key and value. Int values are put as ints and every other value as a
		// string.
		for (int i = 0; i < kv.Length; i += 2)
			if (kv[i + 1] is int n) o.PutInt((string)kv[i], n); else o.PutUtfString((string)kv[i], (string)kv[i + 1]);
		sf.Send(new ExtensionRequest(cmd, o));
	}

	static bool Got(string cmd, string key, string value)
	{
		// Matches only on exact equality of both cmd and the given key's value.
		lock (got) return got.Any(o => o.GetUtfString("cmd") == cmd && o.GetUtfString(key) == value);
	}

	static chatMessage Bubble(string text)
	{
		return UnityEngine.Object.FindObjectsOfType<chatMessage>().FirstOrDefault(m => m.message.text.Contains(text));
	}

	// The bubble of that text once it has settled in place.
	static chatMessage Shown(string text)
	{
		Until(() => Bubble(text) != null);
		// Half a second lets the bubble settle before its fields are read.
		Host.Run(0.5f);
		return Bubble(text);
	}

	static void Say(SmartFox sf, string login, string name, string text)
	{
		// The message is tagged German, level 7 and 3 likes; the level shows in the bubble and the
		// language drives the filter.
		Ext(sf, "sendToChat", "id", "lobby", "text", text, "login", login, "name", name, "lang", "German", "level", 7, "likes", 3);
	}

	[Fact]
	public void LobbyChatGoesToEveryoneAndFiltersByLanguage()
	{
		var server = Boot();
		try
		{
			var (sf, hans) = Raw(server.Port, "Hans");
			// A random tag keeps this test's bubbles apart from any others.
			string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
			// An empty answer means the typing worked. The text has spaces around it, and the
			// asserts below expect it sent and shown trimmed.
			Assert.Equal("", Commands.Run("type chatIn/input  hello " + tag + " "));
			Commands.Run("tap chatIn/button");
			var mine = Shown("hello " + tag);
			Assert.True(Got("sendToChat", "text", "hello " + tag));
			Assert.Equal(new[] { mt.user1.name, mt.user1.id, mt.level_exp.ToString() }, new[] { mine.userName.text, mine.login, mine.level.text });

			Say(sf, hans, "Hans", "guten tag " + tag);
			// Waits until the sender's 3x2 photo has loaded into the bubble's icon.
			Until(() => Bubble("guten tag " + tag)?.userIco.sprite?.texture.width == 3);
			var his = Shown("guten tag " + tag);
			Assert.Equal(new[] { "Hans", "7" }, new[] { his.userName.text, his.level.text });
			// A long one of short words keeps to the bubble's width on every line.
			Say(sf, hans, "Hans", "long" + tag + " " + string.Join(" ", Enumerable.Repeat("abcd", 40)));
			// The 40 words of "abcd" must wrap into lines of 1 to 50 characters each.
			Assert.All(Shown("long" + tag).message.text.Split('\n'), line => Assert.InRange(line.TrimEnd().Length, 1, 50));
			var chat = Find<chatIn>();
			Tap(his.userName.gameObject);
			// Tapping a sender's name puts that name, followed by a comma, into the input.
			Assert.Equal("Hans,", chat.input.text);

			Until(() => Got("sendToChat", "text", "guten tag " + tag));
			int n = got.Count;
			// A message of only spaces sends nothing, so got's count is unchanged after the
			// real-time wait.
			Commands.Run("type chatIn/input    ");
			Commands.Run("tap chatIn/button");
			Thread.Sleep(100);
			Host.Run(0.5f);
			Assert.Equal(n, got.Count);

			Commands.Run("tap flagButton");
			// The flag filters chat to the default language: the German bubbles go, and the host's
			// own message stays.
			Assert.Equal(loc.default_language.ToString(), chat.filter);
			Assert.Null(Bubble("guten tag " + tag));
			Assert.NotNull(Bubble("hello " + tag));
			Say(sf, hans, "Hans", "noch was " + tag);
			Until(() => Chat.GetMessages().Any(m => m.text == "noch was " + tag));
			Host.Step();
			// A German message arriving while filtered is kept by Chat but not shown.
			Assert.Null(Bubble("noch was " + tag));
			Commands.Run("tap globalButton");
			// The global button shows everything again, including the message that arrived while
			// filtered.
			Assert.NotNull(Bubble("guten tag " + tag));
			Assert.NotNull(Bubble("noch was " + tag));
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void ProfileShowsServerStatsKeepsAFriendAndChallenges()
	{
		var server = Boot();
		try
		{
			var (sf, hans) = Raw(server.Port, "Hans Gruber");
			// The raw client sets its stats to 4 wins and level 5, plus 1234 likes, which the
			// profile shows as 1 234.
			Ext(sf, "UpdateSaveData", "action", "set", "packID", 1, "wins", 4, "level", 5);
			Ext(sf, "AddLikeToUser", "login", hans, "like", 1234);
			Say(sf, hans, "Hans Gruber", "profile " + hans);
			Tap(Shown("profile " + hans).userIco.gameObject);
			var info = Find<chatUserInfo>();
			Until(() => info.activButton && info.photo.sprite.texture.width == 3);
			Assert.Equal("Hans Gruber", info.NameUser.text);
			Assert.Equal(new[] { "4", "5", "1 234" }, new[] { info.wins.text, info.level.text, info.like.text });
			Assert.True(info.battleButton.activeSelf && !info.offlineText.activeSelf);

			// Two taps still leave a single friend entry; the name and photo are stored under keys
			// built from the login.
			Commands.Run("tap but_addFriend");
			Commands.Run("tap but_addFriend");
			Assert.Equal(hans, PlayerPrefs.GetString("friendsList"));
			Assert.Equal("Hans Gruber", PlayerPrefs.GetString("friendname-" + hans));
			Assert.NotEqual("noData", PlayerPrefs.GetString("friendphoto-" + hans));

			Commands.Run("tap battleButton");
			// A challenge loads the game scene, and the raw client receives an invitation.
			Until(() => Application.loadedLevelName == "game" && Got("invitation", "cmd", "invitation"));
		}
		finally { server.Stop(); }
	}

	// The battle button hides for a player who left (-1) and for one in a game of two (-2).
	[Fact]
	public void BattleIsHiddenForOfflineAndInGamePlayers()
	{
		var server = Boot();
		try
		{
			var (a, anna) = Raw(server.Port, "Anna");
			var (b, bert) = Raw(server.Port, "Bert");
			var (c, _) = Raw(server.Port, "Carl");
			Say(a, anna, "Anna", "left " + anna);
			Say(b, bert, "Bert", "playing " + bert);
			Shown("left " + anna);
			Shown("playing " + bert);
			a.Disconnect();
			// Two clients join one room, so that player is now in a game of two.
			foreach (var x in new[] { b, c }) { Ext(x, "inviteGame", "roomName", "r" + bert); x.Send(new JoinRoomRequest("r" + bert)); }
			// Half a second of real time for the server to drop Anna and seat Bert.
			Thread.Sleep(500);
			Host.Run(0.5f);
			var info = Find<chatUserInfo>();
			foreach (var who in new[] { "left " + anna, "playing " + bert })
			{
				Tap(Bubble(who).userIco.gameObject);
				Until(() => info.activButton);
				Assert.False(info.battleButton.activeSelf);
				Assert.Equal(who.StartsWith("left"), info.offlineText.activeSelf);
				Assert.Equal(who.StartsWith("playing"), info.inGameText.activeSelf);
				Commands.Run("tap close");
				// Closing the profile makes the chat button active again.
				Assert.True(chatIn.activeButton);
			}
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void ChangedNameIsStrippedKeptAndSentToTheServer()
	{
		var server = Boot();
		try
		{
			var (sf, spy) = Raw(server.Port, "Spy");
			string old = mt.user1.name;
			// Both names are entered in turn. The first is only symbols, and the name stays
			// unchanged, since the second edit still opens on the old name. The second loses its
			// spaces, dash, brackets and bar, becoming NeoKid.
			foreach (var typed in new[] { " -;- ", "  Neo-(Kid)|  " })
			{
				Commands.Run("tap edit");
				Assert.Equal(old, Find<win>().TE.text);
				Commands.Run("type TE " + typed);
				Commands.Run("tap bYes");
				Host.Run(0.5f);
				Assert.False(mt.cliclLock);
			}
			Assert.Equal("NeoKid", mt.user1.name);
			Assert.Equal("NeoKid", Find<changeName>().statName.text);
			// Another client's getUserStat shows that the server holds the new name.
			Ext(sf, "getUserStat", "login", mt.user1.id);
			Until(() => Got("getUserStat", "name", "NeoKid"));
			Commands.Run("type chatIn/input me " + spy);
			Commands.Run("tap chatIn/button");
			Tap(Shown("me " + spy).userIco.gameObject);
			var info = Find<chatUserInfo>();
			Assert.Equal("NeoKid", info.NameUser.text);
			// On the player's own profile, neither the battle button nor the add-friend button is
			// shown.
			Assert.False(info.battleButton.activeSelf || info.but_addFriend.activeSelf);
		}
		finally { server.Stop(); }
	}
}
