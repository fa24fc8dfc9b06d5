/*
 * Plays the daily reward, store, ads and cross-promotion screens with no server reachable. Boot
 * opens a fresh device on port 1, and Tap presses a named object through Commands and returns the
 * screen dump that the assertions search. Boot runs a short burst, sleeps 200 ms of real time and
 * runs 2.5 s more, so start-up work waiting on threads or on the failed connection has finished.
 * Passing the prefs path that Boot returns back into Boot reopens the same device. Two tests run
 * the game as a separate process through Fresh.Run, with a URL map so remote files come from a
 * temp folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ShopTests
{
	// A device with its own prefs and no server unless given (fox's failure comes in on the logo, quietly).
	internal static string Boot(string scene = "logo", string prefs = null, int port = 1)
	{
		// When prefs is null, a new temp file gives a brand-new device; the default port 1 makes
		// the connection fail.
		Fresh.Game(prefs ?? Path.GetTempFileName(), port);
		// Stats are loaded from the fresh prefs before the first scene starts.
		mt.LoadUserStat();
		Host.LoadScene(scene);
		Host.Run(0.1f);
		System.Threading.Thread.Sleep(200);
		Host.Run(2.5f);
		return PlayerPrefs.FilePath;
	}

	// Taps, lets half a second pass and answers the screen.
	internal static string Tap(string name)
	{
		string r = Commands.Run("tap " + name);
		Host.Run(0.5f);
		// The tap's own output comes first, so an error from the tap shows at the start of the
		// answer, which the promo test checks with StartsWith.
		return r + Commands.Run("screen");
	}

	[Fact]
	public void SevenDayRewardPaysGemsAndShowsTheSlotMachineOnceADay()
	{
		Boot();
		Assert.Contains("tTitle: Daily reward", Commands.Run("screen"));
		var slot = UnityEngine.Object.FindObjectOfType<sevenDays>().animSlotMachine;
		// Accepting day one pays 1 gem, closes the window and fires the slot machine's show
		// trigger.
		Assert.DoesNotContain("Daily reward", Tap("bYes"));
		Assert.Equal(1, mt.gems);
		Assert.Contains("show", slot.anim.Triggers);
		Host.LoadScene("main_menu");
		Host.Run(0.5f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<sevenDays>());
		// The click lock is released once the reward window is gone.
		Assert.False(mt.cliclLock);
	}

	[Fact]
	public void SevenDayRewardGoesOnNextDayAndRestartsAfterAMissedOne()
	{
		string prefs = Boot("main_menu");
		// A device that writes the day before the month.
		var culture = CultureInfo.CurrentCulture;
		// en-GB writes dates day-first, while the stored date is always written MM/dd/yyyy. The
		// expected results therefore only come out if the reward reads that fixed format rather
		// than the current culture's.
		CultureInfo.CurrentCulture = new CultureInfo("en-GB");
		try
		{
			// Each case is days since the last reward, then the expected stored day, then the
			// expected gems. Starting from day 2, yesterday goes on to day 3 and pays 4 gems,
			// while two days ago starts over at day 0 and pays 1 gem.
			foreach (var (ago, day, gems) in new[] { (1, 3, 4), (2, 0, 1) })
			{
				PlayerPrefs.SetInt("numDayFromSevenDays", 2);
				PlayerPrefs.SetString("daySevenDays", DateTime.Now.AddDays(-ago).ToString("MM/dd/yyyy"));
				Boot("main_menu", prefs);
				// Gems are zeroed after Boot, so only this tap's reward is counted.
				mt.gems = 0;
				Tap("bYes");
				Assert.Equal(gems, mt.gems);
				Assert.Equal(day, PlayerPrefs.GetInt("numDayFromSevenDays"));
			}
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void StoreSellsOnlyPaidPurchasesAndAPurchaseUnlocksTheEditor()
	{
		Boot();
		Tap("bYes");
		// Before any purchase, tapping the editor leaves the game on main_menu.
		Assert.Contains("scene: main_menu", Tap("editor"));
		Assert.Contains("scene: store_inapp_hints", Tap("btnHints"));
		Assert.Contains("aimsunlim: aimsunlim", Tap("aimsunlim"));
		// Unpaid, the tap only shows the product and the hints stay at 10.
		Assert.Equal(10, mt.numHints);
		NPBinding.Billing.SetPaid("aimsunlim");
		string s = Tap("aimsunlim");
		// Once paid, the same tap adds 1000000 hints to the 10, and the purchase unlocks the
		// editor.
		Assert.Equal(1000010, mt.numHints);
		Assert.Contains("hints: unlim", s);
		Assert.Contains("tText: Your purchase is done", s);
		Tap("bYes");
		Tap("back");
		Assert.Contains("scene: editor", Tap("editor"));
	}

	[Fact]
	public void StoreButtonWithoutBillingPlaysErrorAndIosPaysOnlyPaid()
	{
		Boot("store_inapp_money");
		Tap("coins400k");
		// With billing not ready on the store scene, the button only plays its error trigger.
		Assert.Contains("error", GameObject.Find("coins400k").GetComponent<Animator>().Triggers);
		Boot();
		iosBilling.BuyProduct("coins400k");
		// An unpaid iOS purchase leaves money at the starting 1000 and shows an error popup with
		// code 2.
		Assert.Equal(1000, mt.money);
		Assert.Contains("Error code: 2", IOSNativePopUpManager.Shown[IOSNativePopUpManager.Shown.Count - 1]);
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.SetPaid("coins400k");
		iosBilling.BuyProduct("coins400k");
		// Paid, the purchase adds 400000 to 1000 for 401000, plus 10 gems and the editor unlock.
		Assert.Equal(401000, mt.money);
		Assert.Equal(10, mt.gems);
		Assert.Equal(1, PlayerPrefs.GetInt("editor_lock"));
		Assert.Contains("tTitle: Thank you!", Commands.Run("screen"));
	}

	[Fact]
	public void AdRewardStartsACooldownThatOutlivesARestart()
	{
		Boot("main_menu");
		// With no video loaded, the ad button reads No video.
		Assert.Contains("addCoinsFromAd: No video", Commands.Run("screen"));
		string prefs = Boot();
		Tap("bYes");
		// A watched ad pays 100 (1000 to 1100) and starts a timer just under five minutes.
		Assert.Contains("time: 04:5", Tap("addCoinsFromAd"));
		Assert.Equal(1100, mt.money);
		Boot("logo", prefs);
		var button = GameObject.Find("addCoinsFromAd");
		// After a restart on the same prefs the cooldown still runs, so a tap only plays the error
		// trigger and pays nothing.
		Assert.Contains("time: 04:5", Tap("addCoinsFromAd"));
		Assert.Contains("error", button.GetComponent<Animator>().Triggers);
		Assert.Equal(1100, mt.money);
		// Every saved time in TimersListBinary is moved back 300 s, as if five minutes had passed,
		// so the next boot finds the cooldown over. Parsing and printing use the invariant culture
		// so the stored text keeps its format.
		PlayerPrefs.SetString("TimersListBinary", Regex.Replace(PlayerPrefs.GetString("TimersListBinary"), @"<time>(.+?)</time>",
			m => "<time>" + (double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) - 300).ToString(CultureInfo.InvariantCulture) + "</time>"));
		Boot("logo", prefs);
		Assert.Contains("addCoinsFromAd: Watch", Commands.Run("screen"));
		Tap("addCoinsFromAd");
		// The second ad pays another 100.
		Assert.Equal(1200, mt.money);
	}

	[Fact]
	public void AdAddsFiveStepsOnceAndInterstitialsKeepAMinuteApart()
	{
		Boot();
		Tap("bYes");
		// Setting timeToShow to 0 lets the first interstitial show at once.
		ads.timeToShow = 0;
		Tap("adTest");
		Assert.Equal(4, ads.counterAD);
		Tap("adTest");
		// A second tap within the minute shows nothing, so counterAD stays at 4.
		Assert.Equal(4, ads.counterAD);
		Host.Run(60);
		Tap("adTest");
		// After 60 s the next tap shows an interstitial again and counterAD drops to 3.
		Assert.Equal(3, ads.counterAD);
		Assert.Contains("stepsText: 10", Tap("minigame"));
		// The minigame starts at 10 steps, and the ad button adds 5 once; a second later the
		// button is gone.
		Assert.Contains("stepsText: 15", Tap("addSteps/button"));
		Assert.Equal(15, spawFromMiniGame.instance.steps);
		Host.Run(1);
		Assert.Null(GameObject.Find("addSteps/button"));
	}

	[Fact]
	public void CrossPromoOpensTheStoreAndPaysAnInstallOnce()
	{
		Boot();
		Tap("bYes");
		// Before any feed is read there is no active promo button.
		Assert.StartsWith("error: no active object", Tap("promo"));
		Tap("obv_fb");
		Assert.Contains("http://www.facebook.com/Valratia", Host.OpenedUrls);
		string feed = Path.GetTempFileName();
		// The feed has two entries, and only B carries a force attribute; the window later opens
		// B's store page.
		File.WriteAllText(feed, "<games><game name=\"A\" url=\"com.a\" id=\"3\"/><game name=\"B\" url=\"com.b\" id=\"12\" force=\"\"/></games>");
		Scenes.PromoUrl = new Uri(feed).AbsoluteUri;
		try
		{
			Host.LoadScene("main_menu");
			Host.Run(0.5f);
			// Shown again, the button still opens one window a press.
			var promo = UnityEngine.Object.FindObjectOfType<CrossPromo>().gameObject;
			promo.SetActive(false);
			promo.SetActive(true);
			Host.Run(0.5f);
			int windows = 0;
			// Counts the log lines carrying the banner message while the tap runs, then stops
			// listening.
			Host.Log = s => { if (s.Contains("Показали банер")) windows++; };
			Tap("promo");
			Host.Log = null;
			Assert.Equal(1, windows);
			Tap("bYes");
			Assert.Contains("market://details?id=com.b", Host.OpenedUrls);
			// Marking com.b installed makes the next main menu pay the install prize once: 1 000
			// is shown and money goes from 1000 to 2000.
			AndroidJavaObject.Installed.Add("com.b");
			Host.LoadScene("main_menu");
			Host.Run(0.5f);
			Assert.Contains("countPrizeText: 1 000", Commands.Run("screen"));
			Assert.Equal(2000, mt.money);
			Host.LoadScene("main_menu");
			Host.Run(0.5f);
			// A further load pays nothing more.
			Assert.Equal(2000, mt.money);
			// A feed that closes its entries with end tags, its one game installed: no button.
			File.WriteAllText(feed, "<games><game name=\"B\" url=\"com.b\" id=\"12\"></game></games>");
			Host.LoadScene("main_menu");
			Host.Run(0.5f);
			Assert.StartsWith("error: no active object", Tap("promo"));
		}
		finally { Scenes.PromoUrl = "http://valratia.example/promotion/android/config.xml"; }
	}

	// "More games" from a config in a local folder: its ads with their pictures, a tapped one opens its own
	// store page, a tab switch puts new ads in place of the old; a config without a banner to show goes on.
	[Fact]
	public void MoreGamesShowsTheConfigsAdsOpensTheTappedOneAndReplacesThemOnATabSwitch()
	{
		// Serves a promotion folder with two adv pictures and one banner. In the config, ban=1
		// marks the entry with id 5 as the banner.
		string dir = Directory.CreateTempSubdirectory().FullName + "/";
		Directory.CreateDirectory(dir + "android/adv");
		Directory.CreateDirectory(dir + "android/banners");
		byte[] png = new Texture2D(2, 2).EncodeToPNG();
		foreach (string f in new[] { "adv/adv_09.png", "adv/adv_01.png", "banners/bann_05.jpg" }) File.WriteAllBytes(dir + "android/" + f, png);
		string prefs = Path.GetTempFileName();
		// Today's reward date is written straight into the prefs file as tab-separated type, key
		// and value, so the daily reward window stays closed.
		File.WriteAllText(prefs, "s\tdaySevenDays\t" + DateTime.Now.ToString("MM/dd/yyyy") + "\n");
		string[] env = { "URL_MAP=http://valratia.example/promotion/=" + new Uri(dir).AbsoluteUri, "UNITY_PREFS=" + prefs, "FOX_PORT=1" };
		string game = "<game id=\"{0}\" name=\"G{0}\" ganre=\"all\" category=\"{1}\" priority=\"hi\" url=\"com.g{0}\" ban=\"{2}\"/>";
		File.WriteAllText(dir + "android/config.xml", "<games>" + string.Format(game, 5, "new", 1) + string.Format(game, 9, "new", 0) + string.Format(game, 1, "top", 0) + "</games>");
		// The script dumps the screen, taps the id 9 ad and the new tab, then dumps again.
		// Splitting on scene: gives the text before the first dump plus one part per dump, hence
		// 3.
		string output = Fresh.Run("wait 3\nscreen\ntap 9_adv\ntap sp_new\nwait 1\nscreen\nquit\n", 60, env);
		string[] screens = output.Split("scene:");
		Assert.Equal(3, screens.Length);
		Assert.Contains("5_ban (", screens[1]);
		Assert.Single(Regex.Matches(screens[1], "9_adv \\(.*adv_9.png"));
		Assert.Contains("OpenURL market://details?id=com.g9", output);
		// After the tab switch, exactly one id 9 ad is on screen, replacing the old one rather
		// than being added next to it.
		Assert.Single(Regex.Matches(screens[2], "9_adv \\("));
		File.WriteAllText(dir + "android/config.xml", "<games>" + string.Format(game, 5, "new", 0) + string.Format(game, 9, "new", 0) + "</games>");
		// With no entry marked ban=1, the run still reaches the main menu.
		Assert.Contains("scene: main_menu", Fresh.Run("wait 3\nscreen\nquit\n", 30, env));
	}
}
