/*
 * Drives the game's scenes through Host and Commands and checks match rules: a full match against
 * the computer with payout and rematch, two-player turns, hints, the turn clock, computer bank
 * shots, a piece left in a goal, stars, the mini-game, tutorials and skins chosen in prefs. Each
 * test starts with Begin, which calls Fresh.Game on a new temp file, clears static mt flags and
 * runs the scene for 0.2 s so that G and Put can find its objects by name. Until steps frame by
 * frame until a condition holds, and fails the test if it never does.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MatchTests
{
	static readonly Color White = new Color32(255, 255, 255, 255);

	static void Begin(string scene, Action prefs = null)
	{
		Fresh.Game(Path.GetTempFileName());
		// Runs after Fresh.Game but before LoadUserStat and the scene load, so prefs set here are
		// in place when the skin test's pieces are set up.
		if (prefs != null) prefs();
		mt.cliclLock = mt.isHint = mt.kick = mt.findVel = mt.motion = false;
		mt.mode = gameModes.emodes.ai;
		mt.bid = 100;
		mt.maxGoals = 3;
		// One stored hint: the hint test's first tap spends it (1 → 0), and its second tap finds
		// none.
		Prefs.SetInt("hints", 1);
		mt.LoadUserStat();
		Host.LoadScene(scene);
		Host.Run(0.2f);
	}

	static GameObject G(string name) { return GameObject.Find(name); }
	static void Put(string name, float x, float y) { G(name).transform.position = new Vector3(x, y, 0); }
	static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }

	// Pulls the piece back from the target by power (a slingshot drag).
	static void Shoot(string piece, string target, float power)
	{
		// The offset points from target to piece: in Goal, piece (5.5, 0.95) and ball (6.6, 0.95)
		// give (-1.1, 0), normalised and multiplied by 1.5, so the command is drag player1_4 -1.5
		// 0.
		Vector3 d = (G(piece).transform.position - G(target).transform.position).normalized * power;
		Assert.Equal("", Commands.Run("drag " + piece + " " + F(d.x) + " " + F(d.y)));
	}

	static void Until(Func<bool> done, float seconds = 30)
	{
		// At most seconds × 60 steps (1800 for the default 30); done is checked again after the
		// loop, so a timeout fails the test.
		for (int n = (int)(seconds * 60); n > 0 && !done(); n--) Host.Step();
		Assert.True(done());
	}

	static bool Rest(mt.eplayer p) { return mt.player == p && !mt.findVel && !mt.kick; }

	// The ball before the right goal's upper post, a player1 piece behind it.
	static void Goal()
	{
		foreach (var s in UnityEngine.Object.FindObjectsOfType<id_stream>()) s.ResetPosition();
		Put("ball", 6.6f, 0.95f);
		Put("player1_4", 5.5f, 0.95f);
		Shoot("player1_4", "ball", 1.5f);
		Until(() => mt.mscript.goal, 2);
	}

	[Fact]
	public void VsAiFoulGoalsWinPayoutAndRematch()
	{
		Begin("main_menu");
		Commands.Run("tap bYes");
		Host.Run(0.5f);
		Assert.Equal("", Commands.Run("tap ai"));
		Host.Run(0.5f);
		Assert.Equal("game", Application.loadedLevelName);
		// The bid of 100 is taken on entry: the win brings coins to 1100 (900 + 200), and the
		// rematch takes 100 again (1100 → 1000).
		Assert.Equal(900, mt.money);
		Assert.Equal(mt.eplayer.player1, mt.player);
		Goal();
		Host.Run(4.2f);
		Assert.Equal(0, mt.scoreP1);
		Assert.Equal(mt.eplayer.player2, mt.player);
		Until(() => Rest(mt.eplayer.player1));
		Assert.Equal(1, mt.countkick);
		for (int i = 1; i <= 3; i++)
		{
			Goal();
			Assert.Equal(i, mt.scoreP1);
			if (i < 3) Until(() => Rest(mt.eplayer.player1));
		}
		Host.Run(4.2f);
		var end = mt.mscript.EndLevel;
		Assert.True(end.gameObject.activeSelf && end.winner.activeSelf);
		Assert.Equal(1100, Prefs.GetInt("coins"));
		Assert.Equal(new[] { 1, 1, 1, 3 }, new[] { "wins", "fwins", "countgames", "goals" }.Select(k => Prefs.GetInt(k)));
		Assert.True(mt.total_exp >= 4 * 10 + 15);
		Host.Run(1.6f);
		var shown = end.GetComponent<starBarEndGame>().stars;
		// Star i is white exactly when i < starsCount; with starsCount 1, only stars[0] is white.
		for (int i = 0; i < 3; i++) Assert.Equal(i < starBar.instance.starsCount, shown[i].color == White);
		// The rematch hides the panel, resets the score and takes the bid again, and player2 kicks
		// first within 3 s.
		Assert.Equal("", Commands.Run("tap revansButton"));
		Host.Run(0.2f);
		Assert.False(end.gameObject.activeSelf);
		Assert.Equal(0, mt.scoreP1);
		Assert.Equal(1000, mt.money);
		Until(() => mt.kick, 3);
		Assert.Equal(mt.eplayer.player2, mt.player);
	}

	[Fact]
	public void TwoPlayersFlipACoinAndEachSideDragsOnlyOnItsTurn()
	{
		Begin("main_menu");
		Commands.Run("tap bYes");
		Host.Run(0.5f);
		Commands.Run("tap twoplayers");
		Host.Run(0.5f);
		Assert.Equal(gameModes.emodes.twoplayers, mt.mode);
		var first = new[] { mt.player }.ToList();
		// Reloads up to 10 more times until each side has started once, since the first side is
		// chosen at random.
		for (int i = 0; i < 10 && first.Distinct().Count() < 2; i++) { Host.LoadScene("game"); Host.Run(0.2f); first.Add(mt.player); }
		Assert.Equal(new[] { mt.eplayer.player1, mt.eplayer.player2 }, first.Distinct().OrderBy(p => p));
		Assert.False(mt.mscript.GetComponent<AI>().enabled);
		var side = mt.player;
		var other = side == mt.eplayer.player1 ? mt.eplayer.player2 : mt.eplayer.player1;
		Shoot(other + "_0", "ball", 2);
		Host.Run(0.5f);
		Assert.Equal(0, mt.countkick);
		Shoot(side + "_0", "ball", 2);
		Assert.Equal(1, mt.countkick);
		Until(() => Rest(other));
		Shoot(other + "_0", "ball", 2);
		Assert.Equal(2, mt.countkick);
	}

	[Fact]
	public void HintLightsCirclesForOneShotThenStoreThenUnlimited()
	{
		Begin("game");
		var mine = mt.mscript.fos.Where(f => f.player == mt.eplayer.player1).ToArray();
		Commands.Run("tap b_pricel");
		Assert.Equal(0, Prefs.GetInt("hints"));
		Assert.True(mt.isHint && mine.All(f => f.circle.GetComponent<SpriteRenderer>().sprite == f.hintCircle));
		Shoot("player1_0", "ball", 2);
		Assert.False(mt.isHint);
		Assert.True(mine.All(f => f.circle.GetComponent<SpriteRenderer>().sprite == f.noramlCircle));
		Until(() => Rest(mt.eplayer.player1));
		Assert.Null(UnityEngine.Object.FindObjectOfType<inapp_pattern>());
		Commands.Run("tap b_pricel");
		Assert.False(mt.isHint);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<inapp_pattern>());
		// 1000000 hints shows as unlim, turns the hint on by itself and is not spent by a shot.
		mt.numHints = 1000000;
		Host.Run(0.1f);
		Assert.Equal("unlim", mt.mscript.b_pricel_num.text);
		Assert.True(mt.isHint && mine.All(f => f.circle.GetComponent<SpriteRenderer>().sprite == f.hintCircle));
		Shoot("player1_0", "ball", 2);
		Host.Run(0.1f);
		Assert.True(mt.isHint);
		Assert.Equal(1000000, mt.numHints);
	}

	[Fact]
	public void TurnClockPassesTheTurnAfterThirtySeconds()
	{
		Begin("game");
		var f = G("player1_0").GetComponent<fishka>();
		// Presses and holds on the piece: the 30 s clock runs out mid-hold (still player1 at 29.5
		// s, player2 at 30 s), which deselects the piece and hides its arrow.
		Host.MouseWorld(f.transform.position, true);
		Host.Run(29.5f);
		Assert.True(f.selected);
		Assert.Equal(mt.eplayer.player1, mt.player);
		Host.Run(0.5f);
		Assert.Equal(mt.eplayer.player2, mt.player);
		Assert.False(f.selected || f.arrow.activeSelf);
		Host.MouseWorld(f.transform.position + new Vector3(-2, 0, 0), false);
		Host.Run(0.1f);
		Assert.Equal(0, mt.countkick);
	}

	// On its turn the AI finds the ball banked off a border into the goal, and a piece banked off a border onto the ball.
	[Fact]
	public void AiBanksTheBallOrAPieceOffABorder()
	{
		Begin("game");
		// Parks both teams in rows at y -4 and -2.5, then places only the ball and two player2
		// pieces where the bank shots are wanted.
		for (int i = 0; i < 5; i++) { Put("player1_" + i, 2 + i, -4); Put("player2_" + i, 2 + i, -2.5f); }
		Put("ball", -4, 1.6f);
		Put("player2_0", -3.33f, 0.26f);
		Put("player2_1", -1, -3);
		var ai = G("main").GetComponent<AI>();
		// 31 s lets player1's 30 s turn clock run out, as nobody shoots for player1.
		Until(() => mt.player == mt.eplayer.player2 && ai.kicks.Count > 0, 31);
		Assert.Equal("9 player2_0", ai.kicks[0].level + " " + ai.kicks[0].obj.name);
		Assert.Contains(ai.kicks, k => k.level == 8 && k.obj.name == "player2_1");
	}

	[Fact]
	public void PieceLeftInAGoalIsMovedToAFreeSpotBeforeTheTurnPasses()
	{
		Begin("game");
		Shoot("player1_0", "ball", 2);
		// Moved into a goal while the ball still moves; one teleport position is queued while
		// player1 still has the turn.
		Put("player2_0", 9.2f, 0);
		var m = mt.mscript;
		Until(() => m.teleportPositions.Count == 1);
		Assert.Equal(mt.eplayer.player1, mt.player);
		Until(() => mt.player == mt.eplayer.player2, 2);
		Vector3 p = G("player2_0").transform.position;
		// Before the turn passes, the piece is back in play (x < 7.6) and at least 2.4 from every
		// other object in gos.
		Assert.True(p.x < 7.6f);
		Assert.All(m.gos.Where(s => s.name != "player2_0"), s => Assert.True(Vector2.Distance(s.transform.position, p) >= 2.4f));
		Assert.Empty(m.teleportPositions);
		Assert.True(G("player2_0").GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void StarsCountOnlyOnPlayer1sTurnAndGiveExperience()
	{
		Begin("game");
		var bar = starBar.instance;
		// Placed at (1.5, 0), where the shot collects it: the first star lights and total_exp
		// becomes 5.
		Put("starBonus", 1.5f, 0);
		Assert.NotEqual(White, bar.starsObj[0].color);
		Shoot("player1_0", "ball", 2);
		Until(() => bar.starsCount == 1, 5);
		Assert.Equal(White, bar.starsObj[0].color);
		Assert.Equal(5, mt.total_exp);
		Until(() => mt.player == mt.eplayer.player2 && !mt.findVel);
		G("starBonus").transform.position = G("ball").transform.position;
		Host.Run(0.1f);
		Assert.Equal(1, bar.starsCount);
		Assert.Single(GameObject.FindGameObjectsWithTag("star"));
	}

	[Fact]
	public void MiniGameStepsCirclesEndAndStepsForAnAd()
	{
		Begin("minigame");
		Advertisement.Initialize("test");
		var s = spawFromMiniGame.instance;
		var c = GameObject.FindGameObjectsWithTag("miniGameCircle");
		var all = c.Concat(GameObject.FindGameObjectsWithTag("miniGameHole")).Concat(GameObject.FindGameObjectsWithTag("miniGameBonus")).ToArray();
		// Lines up all circles, holes and bonuses at y -3 (x -6, -3, 0, …), then moves only c[0]
		// onto the shot's line at y 2.1.
		for (int i = 0; i < all.Length; i++) all[i].transform.position = new Vector3(-6 + 3 * i, -3, 0);
		c[0].transform.position = new Vector3(0, 2.1f, 0);
		int points = s.GetScoreInCircle(c[0]);
		Put("ball", -1.3f, 2.1f);
		Put("player1_1", -2.4f, 2.1f);
		Shoot("player1_1", "ball", 0.9f);
		// Waits until the ball stops and steps is no longer 9; hitting the circle must leave 12
		// steps and exactly that circle's points.
		Until(() => !mt.findVel && s.steps != 9, 6);
		Assert.Equal(12, s.steps);
		Assert.Equal(points, s.score);
		Host.Run(0.1f);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("miniGameCircle").Length);
		// With one step left the next shot is the last: the end panel shows and nobody holds the
		// turn.
		s.steps = 1;
		Shoot("player1_0", "player1_1", 1);
		Until(() => s.endPanel.activeSelf, 6);
		Assert.Equal(mt.eplayer.none, mt.player);
		Assert.Equal("", Commands.Run("tap addSteps/button"));
		Assert.Equal(5, s.steps);
		Assert.False(s.endPanel.activeSelf);
		Assert.Equal(mt.eplayer.player1, mt.player);
	}

	[Fact]
	public void TutorialRightShotsGoOnAndAWrongOneResetsTheLesson()
	{
		Begin("tutorial1");
		Shoot("player1_0", "ball", 1.5f);
		Until(() => Application.loadedLevelName == "tutorial2", 8);
		Host.Run(0.2f);
		var lesson = mt.tutr;
		// This second shot is the wrong one: mt.tutr is replaced by a new lesson, but the scene
		// stays tutorial2.
		Shoot("player1_0", "ball", 1.5f);
		Until(() => mt.tutr != lesson, 4);
		Assert.Equal("tutorial2", Application.loadedLevelName);
		Host.Run(0.2f);
		Commands.Run("tap player1_0");
		Assert.Equal("", Commands.Run("drag player1_0 1.6 0"));
		Until(() => Application.loadedLevelName == "tutorial3", 8);
		Host.Run(0.2f);
		Vector3 at = G("player1_0").transform.position, to = at + new Vector3(-2.2f, 0, 0);
		// A hand-made drag: press, ten steps of 0.22 to the left, a 3.2 s hold, then release; it
		// must count as mega.
		Host.MouseWorld(at, true);
		Host.Step();
		for (int i = 1; i <= 10; i++) { Host.MouseWorld(Vector3.Lerp(at, to, i / 10f), true); Host.Step(); }
		Host.Run(3.2f);
		Host.MouseWorld(to, false);
		Host.Run(0.1f);
		Assert.True(mt.tutr.isMega);
		Until(() => mt.tutr.buttons.activeSelf, 8);
		Assert.Equal("tutorial3", Application.loadedLevelName);
	}

	[Fact]
	public void SkinFormationAndFieldChosenInPrefsShowOnThePieces()
	{
		Begin("game", () => {
			PlayerPrefs.SetString("type_skin", "premium");
			PlayerPrefs.SetInt("num_skin", 2);
			PlayerPrefs.SetInt("num_base", 1);
			PlayerPrefs.SetInt("pos_selected", 3);
			PlayerPrefs.SetInt("field_selected", 2);
		});
		// Player1 pieces wear premium skin 2 on both layers and base 1; player2 pieces have none
		// of these and wear an Easy sprite instead.
		var d = UnityEngine.Object.FindObjectOfType<MSD>();
		foreach (var s in UnityEngine.Object.FindObjectsOfType<manager_skin>())
		{
			bool mine = s.GetComponent<fishka>().player == mt.eplayer.player1;
			Assert.Equal(mine, s.skin.sprite == d.PremiumS1[2]);
			Assert.Equal(mine, s.skin2.gameObject.activeSelf && s.skin2.sprite == d.PremiumS2[2]);
			Assert.Equal(mine, s.baseSkin.sprite == d.mainSh[1]);
			if (!mine) Assert.Contains(s.skin.sprite, d.Easy);
		}
		Assert.Equal(d.PremiumS1[2], mt.mscript.mini_skin1.icon.sprite);
		Assert.Equal(new Vector3(-4.6f, 0, 0), G("player1_2").transform.position);
		Assert.Equal(new Vector3(-4.6f, 0, 0), G("player1_2").GetComponent<id_stream>().pos);
		var f = UnityEngine.Object.FindObjectOfType<manager_fields>();
		Assert.Equal(f.fields[2], f.background.sprite);
	}
}
