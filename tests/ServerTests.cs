/*
 * Drives the game end to end against a local FoxServer, checking guest sign-in, account calls,
 * reconnection and offline progress. Each test starts a server on a free port, opens the game on a
 * PlayerPrefs file through Open, and steps frames with Until until the main menu has a login.
 * Opening the same prefs file again stands for a restart on one device, while a new prefs file
 * stands for another device. Every test stops the server and resets the host in finally, so the
 * next test starts on a clean host.
 */
using System;
using System.IO;
using System.Threading;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class ServerTests
{
	// A fresh start of the game on the given PlayerPrefs file, from the logo.
	static void Open(string prefs, int port)
	{
		Fresh.Game(prefs, port);
		Host.LoadScene("logo");
	}

	// Game time runs fast; the server answers in real time between frames.
	static bool Until(Func<bool> done, float seconds = 20)
	{
		// t counts simulated seconds at 60 frames a second, not wall time: the default of 20
		// allows about 1200 steps. The 1 ms sleep gives the server thread real time to answer. The
		// method returns false once t passes the limit without done ever holding.
		for (float t = 0; !done(); t += 1 / 60f)
		{
			if (t > seconds) return false;
			Host.Step();
			Thread.Sleep(1);
		}
		return true;
	}

	/// <summary>
	/// Both conditions are needed, because the main menu scene can be reached before fox has loaded
	/// the login.
	/// </summary>
	static bool Ready() { return Application.loadedLevelName == "main_menu" && fox.isLoginLoad; }

	[Fact]
	public void StartUpSignsInANewGuestAndTheNextRunTheSameAccount()
	{
		// Port 0 lets the server pick a free port, which is read back through server.Port.
		var server = FoxServer.Server.Start(0);
		string prefs = Path.GetTempFileName();
		try
		{
			Open(prefs, server.Port);
			Assert.True(Until(Ready));
			// The server address and version downloads fail here: the configured server stays, the game stays online.
			Assert.False(mt.isSip);
			Assert.Equal("127.0.0.1", fox.cfg.Host);
			Assert.True(mt.online);
			Assert.Null(UnityEngine.Object.FindObjectOfType<AndroidDialog>());
			Assert.Single(UnityEngine.Object.FindObjectsOfType<fox>());
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Billing_Manager>());
			// The guest login is written to prefs under loginto, so the second Open on the same
			// prefs must sign in to that account instead of making a new guest.
			string login = mt.user1.id;
			Assert.StartsWith("guest", login);
			Assert.Equal(login, PlayerPrefs.GetString("loginto"));
			Open(prefs, server.Port);
			Assert.True(Until(Ready));
			Assert.Equal(login, mt.user1.id);
			// The published version read at start-up: the app's own asks nothing, a newer one offers the update.
			string promo = Directory.CreateTempSubdirectory().FullName + "/";
			foreach (var (published, asks) in new[] { ("1", false), ("2", true) })
			{
				File.WriteAllText(promo + "minifootv.txt", published);
				// Runs a separate game process with the promotion URL mapped to the temp folder,
				// its own prefs, and port 1 so no server is reached. The update offer is judged
				// only from that process's log.
				string log = Fresh.Run("wait 1\nquit\n", 30, "URL_MAP=https://studio.example/promotion/=" + new Uri(promo).AbsoluteUri, "UNITY_PREFS=" + Path.GetTempFileName(), "FOX_PORT=1");
				Assert.Equal(asks, log.Contains("AndroidDialog Update"));
			}
		}
		finally { server.Stop(); Host.Reset(); }
	}

	[Fact]
	public void AccountCallsAndReconnectAfterTheServerWasDown()
	{
		var server = FoxServer.Server.Start(0);
		try
		{
			Open(Path.GetTempFileName(), server.Port);
			Assert.True(Until(Ready));
			string guest = mt.user1.id;
			SFSObject answer = null;
			mt.fox.OnLoginAction += a => answer = a;
			// After a logout, a login with a wrong password still answers through OnLoginAction
			// with login false and leaves the game offline.
			fox.LogOutUser();
			Assert.False(mt.online);
			fox.Login(guest, "wrong");
			Assert.True(Until(() => answer != null));
			Assert.False(answer.GetBool("login"));
			Assert.False(mt.online);
			answer = null;
			// An empty login asks for a new account: the answer carries new=true, and the new id
			// replaces the guest's in prefs.
			fox.Registration("", "secret", "Ann", new Texture2D(4, 4).EncodeToPNG(), "ann@example.com");
			Assert.True(Until(() => answer != null));
			Assert.True(answer.GetBool("new"));
			Assert.Equal("Ann", mt.user1.name);
			Assert.NotEqual(guest, mt.user1.id);
			Assert.Equal(mt.user1.id, PlayerPrefs.GetString("loginto"));
			Assert.True(mt.online);
			// The name is cleared first to show that LoadMe refills it from the server; the icon
			// arriving marks the answer as handled.
			mt.user1.name = "";
			fox.LoadMe();
			Assert.True(Until(() => mt.user1.ico != null));
			Assert.Equal("Ann", mt.user1.name);
			// The server goes down and comes back: fox connects again and signs in as Ann.
			string ann = mt.user1.id;
			server.Stop();
			// Waiting for offline before Restart makes sure the reconnect path is what gets
			// tested.
			Assert.True(Until(() => !mt.online));
			server.Restart();
			Assert.True(Until(() => mt.online));
			Assert.Equal(ann, mt.user1.id);
		}
		finally { server.Stop(); Host.Reset(); }
	}

	[Fact]
	public void AServerStartedOnTheSameFileKnowsTheLogin()
	{
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), prefs = Path.GetTempFileName();
		// Accounts are kept in the given JSON file, so a second server started on the same file
		// knows the guest that the first server created.
		var server = FoxServer.Server.Start(0, 0, file);
		try
		{
			Open(prefs, server.Port);
			Assert.True(Until(Ready));
			string login = mt.user1.id;
			server.Stop();
			server = FoxServer.Server.Start(0, 0, file);
			Open(prefs, server.Port);
			Assert.True(Until(Ready));
			Assert.Equal(login, mt.user1.id);
		}
		finally { server.Stop(); Host.Reset(); File.Delete(file); }
	}

	[Fact]
	public void ProgressMadeOfflineIsKeptAcrossARestartAndSentOnceOnline()
	{
		var server = FoxServer.Server.Start(0);
		string prefs = Path.GetTempFileName();
		try
		{
			Open(prefs, server.Port);
			Assert.True(Until(Ready));
			server.Stop();
			Assert.True(Until(() => !mt.online));
			// Money and gems added offline are queued in fox.ActionSaveList and
			// ActionSaveListGems. The restart below, still with no server, must load both queues
			// back from prefs.
			mt.AddMoney(50);
			mt.AddGems(3);
			Open(prefs, server.Port);
			// Only the scene is awaited here, because the server is down.
			Assert.True(Until(() => Application.loadedLevelName == "main_menu"));
			Assert.Single(fox.ActionSaveList);
			Assert.Single(fox.ActionSaveListGems);
			Assert.Equal("add", fox.ActionSaveList[0].GetUtfString("action"));
			server.Restart();
			Open(prefs, server.Port);
			// Once online, both queues empty after being sent.
			Assert.True(Until(() => Ready() && fox.ActionSaveList.Count == 0));
			Assert.Empty(fox.ActionSaveListGems);
			// Another device signed in to the account gets the coins and gems made offline from the server.
			string login = PlayerPrefs.GetString("loginto"), pass = PlayerPrefs.GetString("passto");
			// A new prefs file holding only the login and password stands for a second device.
			PlayerPrefs.FilePath = Path.GetTempFileName();
			PlayerPrefs.SetString("loginto", login);
			PlayerPrefs.SetString("passto", pass);
			Open(PlayerPrefs.FilePath, server.Port);
			Assert.True(Until(() => Ready() && mt.gems == 3));
			// The 1050 is the starting 1000 coins plus the 50 added offline, and the 3 gems are
			// only those added offline.
			Assert.Equal(1050, mt.money);
		}
		finally { server.Stop(); Host.Reset(); }
	}
}
