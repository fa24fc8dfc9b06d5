using System.Linq;
using UnityEngine;
using Xunit;
using static SocialTests;

public class ChampTests
{
	static champLider[] Rows(GameObject list) { return list.GetComponentsInChildren<champLider>(); }

	static void Enter(string champ)
	{
		Until(() => Find<openChamp>()?.isOpenChamp == true);
		Commands.Run("tap " + champ);
		Until(() => Application.loadedLevelName == "championship");
	}

	// The entry screen's panel once the server's score has come; then a tap on its button.
	static champLobby Join(string champ)
	{
		Enter(champ);
		Until(() => Find<startChamp>()?.panel.activeSelf == true);
		Commands.Run("tap startChamp/button");
		Commands.Run("tap startChamp/button");
		Until(() => Find<champLobby>()?.jackpot1.text.Length > 0 || Application.loadedLevelName != "championship");
		return Find<champLobby>();
	}

	[Fact]
	public void ChampionshipFromEntryToPrize()
	{
		var server = Boot(3);
		try
		{
			var lobby = Join("champ1day");
			Assert.Equal(new[] { 0, 1 }, new[] { mt.money, mt.countchamp1day });
			Assert.Equal(new[] { "100", "1 000" }, new[] { lobby.scoreChips.text, lobby.jackpot1.text });
			Assert.StartsWith(loc.get("leftDays") + " - 00:00:0", lobby.calendar.hour.text);
			Until(() => Rows(lobby.Liders).Length == 1);
			Assert.Equal(mt.user1.name, Rows(lobby.Liders)[0].NamePlayer.text);
			Commands.Run("tap addScoreFromAd");
			Until(() => lobby.scoreChips.text == "110");

			Until(() => lobby.calendar.hour.text == loc.get("ChampionshipIsOver"));
			Assert.True(lobby.buttons.All(b => b.isLocked));
			Commands.Run("tap worlchamp");
			Host.Run(0.5f);
			Assert.Equal("championship", Application.loadedLevelName);

			// The lobby counts on game time, ahead of the server's clock here: the server's 3 s championship is given its real time to end.
			System.Threading.Thread.Sleep(3000);
			Commands.Run("tap back");
			Enter("champ1day");
			var end = Find<champEnd>();
			Until(() => end.users[0].NamePlayer.text == mt.user1.name);
			Assert.Equal("110", end.users[0].score.text);
			Assert.False(end.me.gameObject.activeSelf);
			Assert.Equal(new[] { 1000, 110 }, new[] { mt.money, mt.numHints });
			Commands.Run("tap champEnd/button");
			Assert.True(Find<champBonus>().isWin1);
			Assert.StartsWith("1. 1 000 ", Find<champBonus>().info.text);
			Commands.Run("tap champBonus/button");
			Until(() => Find<startChamp>()?.panel.activeSelf == true);
		}
		finally { server.Stop(); }
	}

	// Short of coins opens the store; the fee is taken once for two taps; a member goes straight on, the other championship closed.
	[Fact]
	public void EntryFeeIsTakenOnceAndAMemberGoesStraightOn()
	{
		var server = Boot();
		try
		{
			Join("champ7day");
			Assert.Equal("store_inapp_money", Application.loadedLevelName);
			Assert.Equal("championship", mt.sreturn.Last());
			Commands.Run("tap back");
			Join("champ1day");
			Host.Run(0.5f);
			Assert.Equal(new[] { 0, 1 }, new[] { mt.money, mt.countchamp1day });
			Assert.Equal("1 000", Find<champLobby>().jackpot1.text);

			Commands.Run("tap back");
			Until(() => GameObject.Find("champ7day")?.GetComponent<openChamp>().isCloseChamp == true);
			Commands.Run("tap champ7day");
			Host.Run(0.5f);
			Assert.Equal("main_menu", Application.loadedLevelName);
			Enter("champ1day");
			Until(() => Find<champLobby>() != null);
			Assert.Equal(0, mt.money);
			Commands.Run("tap worlchamp");
			Until(() => Application.loadedLevelName == "game");
			Assert.Equal(gameModes.emodes.worlchamp, mt.mode);
			Assert.Equal(10, mt.bidScore);
		}
		finally { server.Stop(); }
	}

	// The online list and the top 10 come from the server; a member who left shrinks out of the online list; a photo opens the profile.
	[Fact]
	public void LobbyRatingDropsLeaversAndOpensProfiles()
	{
		var server = Boot();
		try
		{
			var (sf, rita) = Raw(server.Port, "Rita Ora");
			Ext(sf, "startChamp", "id", 2);
			Ext(sf, "setChampScore", "score", 50, "type", "add");
			mt.money = 5000;
			var lobby = Join("champ7day");
			// Its first day: the week's tiles, the first large, in place of the countdown.
			Assert.False(lobby.calendar.hour.gameObject.activeSelf);
			Assert.Equal(new[] { 1, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f }, lobby.calendar.days.Select(d => d.gameObject.activeSelf ? d.transform.localScale.x : 0));
			Until(() => Rows(lobby.Liders).Length == 2);
			Host.Run(0.5f);
			var top = Rows(lobby.Liders).OrderByDescending(r => r.transform.localPosition.y).ToArray();
			Assert.Equal(new[] { rita, mt.user1.id }, top.Select(r => r.login));
			Assert.Equal(new[] { "1", "150", "Rita\nOra", "10 000" }, new[] { top[0].num.text, top[0].score.text, top[0].NamePlayer.text, lobby.jackpot1.text });

			Tap(top[0].photoZone);
			Until(() => lobby.userInfo.activButton);
			Assert.Equal(rita, lobby.userInfo.login);
			Assert.True(lobby.userInfo.battleButton.activeSelf);
			Commands.Run("tap close");

			sf.Disconnect();
			Host.Run(10);
			Until(() => Rows(lobby.Liders).Length == 1);
			Commands.Run("tap Top10Tab");
			Assert.Equal(2, Rows(lobby.LidersAll).Length);
		}
		finally { server.Stop(); }
	}
}
