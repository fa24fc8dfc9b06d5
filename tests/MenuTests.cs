/*
 * Boots the game through ShopTests.Boot and checks the menu by tapping named objects and reading
 * the text the screen command returns. It covers language switching, the VK friends list served by
 * a local FoxServer, the VK group prompt, the exit button and the feature switches, and the debug
 * overlay and editor list. Static settings that a test changes are put back in finally blocks, as
 * they outlive the test.
 */
using System.IO;
using System.Threading;
using com.playGenesis.VkUnityPlugin;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static string Screen() { return Commands.Run("screen"); }

	[Fact]
	public void StartShowsTheMenuInItsLanguageAndASwitchRelabelsIt()
	{
		var was = loc.default_language;
		loc.default_language = SystemLanguage.English;
		try
		{
			ShopTests.Boot();
			string s = Screen();
			Assert.Contains("scene: main_menu", s);
			Assert.Contains("ai: Vs computer", s);
			Assert.Contains("tTitle: Daily reward", s);
			loc.default_language = SystemLanguage.Russian;
			Host.Run(0.1f);
			s = Screen();
			Assert.Contains("ai: С компьютером", s);
			Assert.Contains("bYes: Забрать", s);
			// Japanese shows the English labels.
			loc.default_language = SystemLanguage.Japanese;
			Host.Run(0.1f);
			Assert.Contains("ai: Vs computer", Screen());
		}
		finally { loc.default_language = was; }
	}

	[Fact]
	public void VkFriendsShowAppUsersOnlineOrNotThenFriendsToInvite()
	{
		var server = FoxServer.Server.Start(0);
		string acc = Path.GetTempFileName();
		// Ann and Dan use the app and Bob does not; only Ann will be logged in on the server.
		File.WriteAllText(acc, "{\"user_id\":1,\"groups\":[],\"friends\":[{\"id\":2,\"first_name\":\"Ann\",\"last_name\":\"A\",\"app_user\":true},"
			+ "{\"id\":3,\"first_name\":\"Bob\",\"last_name\":\"B\"},{\"id\":4,\"first_name\":\"Dan\",\"last_name\":\"D\",\"app_user\":true}]}");
		var ann = new Sfs2X.SmartFox();
		try
		{
			var reg = new SFSObject();
			reg.PutUtfString("evt", "reg");
			var on = new ManualResetEventSlim();
			// Ann logs in as vk_id2 as soon as the connection opens, and the test waits up to 5 s
			// for LOGIN.
			ann.AddEventListener(SFSEvent.CONNECTION, e => ann.Send(new Sfs2X.Requests.LoginRequest("vk_id2", "p", "MiniFootbal", reg)));
			ann.AddEventListener(SFSEvent.LOGIN, e => on.Set());
			ann.Connect(new Sfs2X.Util.ConfigData { Host = "127.0.0.1", Port = server.Port, Zone = "MiniFootbal" });
			Assert.True(on.Wait(5000));
			VkApi.LoadAccount(acc);
			string prefs = Path.GetTempFileName();
			// A prefs line in the PlayerPrefs stub's format (type s, tab, key, tab, value) that
			// stores autologin = vk.
			File.WriteAllText(prefs, "s\tautologin\tvk\n");
			ShopTests.Boot("logo", prefs, server.Port);
			friend_card[] cards = null;
			// Up to 500 steps with 10 ms sleeps, about 5 s, for at least three friend cards to
			// appear.
			for (int i = 0; i < 500 && (cards = Object.FindObjectsOfType<friend_card>()).Length < 3; i++) { Host.Step(); Thread.Sleep(10); }
			Assert.Contains("NamePlayer: Ann / A", Screen());
			var byName = System.Linq.Enumerable.ToDictionary(cards, c => c.NamePlayer.text.Split('\n')[0]);
			// Ann is online and Dan uses the app but is offline; only Bob, who is not an app user,
			// gets an invite.
			Assert.True(byName["Ann"].online.activeSelf);
			Assert.False(byName["Dan"].online.activeSelf);
			Assert.True(byName["Bob"].invite);
			Assert.False(byName["Ann"].invite);
		}
		finally { VkApi.LoadAccount(null); ann.Disconnect(); server.Stop(); }
	}

	[Fact]
	public void VkGroupAsksToJoinWhenNotAMemberAndOpensItWhenOne()
	{
		string acc = Path.GetTempFileName(), prefs = Path.GetTempFileName();
		File.WriteAllText(acc, "{\"user_id\":1,\"friends\":[],\"groups\":[78616012]}");
		File.WriteAllText(prefs, "s\tautologin\tvk\n");
		VkApi.LoadAccount(acc);
		ShopTests.Boot("main_menu", prefs);
		ShopTests.Tap("bYes");
		// Tapping joinObj1 before joining shows the join prompt, and bYes on it sets isJoin1.
		Assert.Contains("tTitle: Вступление в сообщество", ShopTests.Tap("joinObj1"));
		ShopTests.Tap("bYes");
		Assert.True(Object.FindObjectOfType<vkJoinGroup>().isJoin1);
		ShopTests.Tap("joinObj1");
		ShopTests.Tap("joinObj2");
		VkApi.LoadAccount(null);
		Assert.Equal(new[] { "https://vk.example/sportsgame", "https://vk.com/vkgames" }, Host.OpenedUrls);
	}

	[Fact]
	public void ExitQuitsAndTheSwitchesHideExitAdsStoreAndRating()
	{
		ShopTests.Boot("main_menu");
		ShopTests.Tap("bYes");
		var cam = Camera.main.gameObject;
		ShopTests.Tap("exit_but");
		// Exit sets Host.Quit and deactivates the main camera.
		Assert.True(Host.Quit);
		Assert.False(cam.activeSelf);
		mt.isFacebook = true;
		mt.adEnable = mt.innapEnable = mt.ratemeEnable = false;
		try
		{
			ShopTests.Boot("main_menu");
			string s = Screen();
			// With these switches, none of the four buttons appears in the screen text.
			foreach (var part in new[] { "exit_but:", "addCoinsFromAd:", "coins:", "rateme:" }) Assert.DoesNotContain(part, s);
		}
		finally { mt.isFacebook = false; mt.adEnable = mt.innapEnable = mt.ratemeEnable = true; }
	}

	[Fact]
	public void GameRunsItsHelpersCleanlyDebugOverlayListsLinesEditorListTakesADrag()
	{
		string errors = "";
		// Only messages starting with Exception are collected; the menu and a 2 s match must log
		// none.
		Host.Log = s => { if (s.StartsWith("Exception")) errors += s; };
		try
		{
			ShopTests.Boot();
			ShopTests.Tap("bYes");
			ShopTests.Tap("ai");
			Host.Run(2);
			Assert.Equal("", errors);
		}
		finally { Host.Log = null; }
		var d = Object.FindObjectOfType<debug_sys>();
		d.isDebug = true;
		Host.Run(0.1f);
		// The overlay lists the game mode and the maximum goals while isDebug is set, and empties
		// once it is cleared.
		Assert.Contains("Game Mode: ai\n", d.deb.text);
		Assert.Contains("Max Goal: ", d.deb.text);
		d.isDebug = false;
		Host.Run(0.1f);
		Assert.Equal("", d.deb.text);
		Host.LoadScene("editor");
		Host.Run(0.5f);
		// The list at the screen's middle: the first entry dragged two slots down, the next slides up to the top (its last frame's step short).
		Object.FindObjectOfType<animPosList>().transform.position = Vector3.zero;
		var list = Object.FindObjectOfType<animPosList>().MyList;
		Commands.Run("drag entry0 0 -1.8");
		Host.Run(1);
		Assert.Equal(-1.8f, list[0].transform.position.y, 3);
		Assert.InRange(list[1].transform.position.y, -0.1f, 0);
		Assert.NotEqual(-1.8f, list[2].transform.position.y, 3);
	}
}
