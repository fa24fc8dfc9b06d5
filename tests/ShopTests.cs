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
		Fresh.Game(prefs ?? Path.GetTempFileName(), port);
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
		return r + Commands.Run("screen");
	}

	[Fact]
	public void SevenDayRewardPaysGemsAndShowsTheSlotMachineOnceADay()
	{
		Boot();
		Assert.Contains("tTitle: Daily reward", Commands.Run("screen"));
		var slot = UnityEngine.Object.FindObjectOfType<sevenDays>().animSlotMachine;
		Assert.DoesNotContain("Daily reward", Tap("bYes"));
		Assert.Equal(1, mt.gems);
		Assert.Contains("show", slot.anim.Triggers);
		Host.LoadScene("main_menu");
		Host.Run(0.5f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<sevenDays>());
		Assert.False(mt.cliclLock);
	}

	[Fact]
	public void SevenDayRewardGoesOnNextDayAndRestartsAfterAMissedOne()
	{
		string prefs = Boot("main_menu");
		foreach (var (ago, day, gems) in new[] { (1, 3, 4), (2, 0, 1) })
		{
			PlayerPrefs.SetInt("numDayFromSevenDays", 2);
			PlayerPrefs.SetString("daySevenDays", DateTime.Now.AddDays(-ago).ToString("MM/dd/yyyy"));
			Boot("main_menu", prefs);
			mt.gems = 0;
			Tap("bYes");
			Assert.Equal(gems, mt.gems);
			Assert.Equal(day, PlayerPrefs.GetInt("numDayFromSevenDays"));
		}
	}

	[Fact]
	public void StoreSellsOnlyPaidPurchasesAndAPurchaseUnlocksTheEditor()
	{
		Boot();
		Tap("bYes");
		Assert.Contains("scene: main_menu", Tap("editor"));
		Assert.Contains("scene: store_inapp_hints", Tap("btnHints"));
		Assert.Contains("aimsunlim: aimsunlim", Tap("aimsunlim"));
		Assert.Equal(10, mt.numHints);
		NPBinding.Billing.SetPaid("aimsunlim");
		string s = Tap("aimsunlim");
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
		Assert.Contains("error", GameObject.Find("coins400k").GetComponent<Animator>().Triggers);
		Boot();
		iosBilling.BuyProduct("coins400k");
		Assert.Equal(1000, mt.money);
		Assert.Contains("Error code: 2", IOSNativePopUpManager.Shown[IOSNativePopUpManager.Shown.Count - 1]);
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.SetPaid("coins400k");
		iosBilling.BuyProduct("coins400k");
		Assert.Equal(401000, mt.money);
		Assert.Equal(10, mt.gems);
		Assert.Equal(1, PlayerPrefs.GetInt("editor_lock"));
		Assert.Contains("tTitle: Thank you!", Commands.Run("screen"));
	}

	[Fact]
	public void AdRewardStartsACooldownThatOutlivesARestart()
	{
		Boot("main_menu");
		Assert.Contains("addCoinsFromAd: No video", Commands.Run("screen"));
		string prefs = Boot();
		Tap("bYes");
		Assert.Contains("time: 04:5", Tap("addCoinsFromAd"));
		Assert.Equal(1100, mt.money);
		Boot("logo", prefs);
		var button = GameObject.Find("addCoinsFromAd");
		Assert.Contains("time: 04:5", Tap("addCoinsFromAd"));
		Assert.Contains("error", button.GetComponent<Animator>().Triggers);
		Assert.Equal(1100, mt.money);
		PlayerPrefs.SetString("TimersListBinary", Regex.Replace(PlayerPrefs.GetString("TimersListBinary"), @"<time>(.+?)</time>",
			m => "<time>" + (double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) - 300).ToString(CultureInfo.InvariantCulture) + "</time>"));
		Boot("logo", prefs);
		Assert.Contains("addCoinsFromAd: Watch", Commands.Run("screen"));
		Tap("addCoinsFromAd");
		Assert.Equal(1200, mt.money);
	}

	[Fact]
	public void AdAddsFiveStepsOnceAndInterstitialsKeepAMinuteApart()
	{
		Boot();
		Tap("bYes");
		ads.timeToShow = 0;
		Tap("adTest");
		Assert.Equal(4, ads.counterAD);
		Tap("adTest");
		Assert.Equal(4, ads.counterAD);
		Host.Run(60);
		Tap("adTest");
		Assert.Equal(3, ads.counterAD);
		Assert.Contains("stepsText: 10", Tap("minigame"));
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
		Assert.StartsWith("error: no active object", Tap("promo"));
		Tap("obv_fb");
		Assert.Contains("http://www.facebook.com/Valratia", Host.OpenedUrls);
		string feed = Path.GetTempFileName();
		File.WriteAllText(feed, "<games><game name=\"A\" url=\"com.a\" id=\"3\"/><game name=\"B\" url=\"com.b\" id=\"12\" force=\"\"/></games>");
		Scenes.PromoUrl = new Uri(feed).AbsoluteUri;
		try
		{
			Host.LoadScene("main_menu");
			Host.Run(0.5f);
			Tap("promo");
			Tap("bYes");
			Assert.Contains("market://details?id=com.b", Host.OpenedUrls);
			AndroidJavaObject.Installed.Add("com.b");
			Host.LoadScene("main_menu");
			Host.Run(0.5f);
			Assert.Contains("countPrizeText: 1 000", Commands.Run("screen"));
			Assert.Equal(2000, mt.money);
			Host.LoadScene("main_menu");
			Host.Run(0.5f);
			Assert.Equal(2000, mt.money);
		}
		finally { Scenes.PromoUrl = "http://valratia.example/promotion/android/config.xml"; }
	}
}
