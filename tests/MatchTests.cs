// What a match does, from a stage chosen on the title screen.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : Play
{
	[Fact]
	public void TeamsComeFromTheSaveAndTheStage()
	{
		// The save puts number 7 into starting slot 2 and marks player 7 unlocked, so the third
		// ally on the pitch must be number 7 with his model and master shoot value.
		Start("StartMember2\t7\nIsLock7\t0\n");
		StartMatch(14);
		Assert.Equal("FGD FC", Text("ScoreFrame/txAllyName"));
		Assert.Equal("CHAEQO", Text("ScoreFrame/txEnemyName"));
		Assert.Equal(7, Ally(2).number);
		Assert.Equal("player_num7(Clone)", Ally(2).playerModel.name);
		Assert.Equal(DB.instance.GetPlayerMasterInfo(7).shoot, Ally(2).shoot);
		// In the first half the enemy plays toward -x, which is why its field direction is -1.
		Assert.Equal(-1, Enemy(0).fieldDirection);
	}

	[Fact]
	public void KickOffStartsTheClockAtThreeSecondsAMinute()
	{
		StartMatch(1);
		Assert.Equal("KICK OFF", Text("Comment/Text"));
		// The clock runs at three seconds per game minute, so after three real seconds the display
		// has reached minute 01 in full-width digits.
		Do("run 3");
		Assert.StartsWith("０１ : ", Text("Timer"));
		// ClockTo(19) sets the clock start 57 seconds back. Another 3.1 seconds gives 60.1
		// seconds, or 20 minutes, which is the end of the half, so added time begins.
		ClockTo(19);
		Do("run 3.1");
		Assert.Equal("２０ : ００", Text("Timer"));
		Assert.True(Game.timer.OnAdditionalTime);
	}

	[Fact]
	public void TheDribblerFollowsTheStick()
	{
		StartMatch(1);
		Player p = DribbleAt(0, 0);
		// The stick's y axis drives world +z. A cursor yaw of 0 degrees therefore means facing +z,
		// and the 1 is the number of decimal places compared.
		Do("stick 0 1", "run 1");
		Assert.True(p.transform.position.z > 3f);
		Assert.True(Mathf.Abs(p.transform.position.x) < 1f);
		Assert.Equal(0f, Game.aiAlly.cursor.transform.eulerAngles.y, 1);
		Do("stick 0 0");
		// With the stick at rest the dribbler must not drift at all, so positions are compared
		// exactly.
		Vector3 still = p.transform.position;
		Do("run 0.5");
		Assert.Equal(still, p.transform.position);
	}

	/// <summary>A full gauge 12 m out, straight at the enemy goal.</summary>
	static void ShootFromTwelve()
	{
		StartMatch(1);
		DribbleAt(12, 0);
		// A held stick toward +x aims at the enemy goal. Pressing, waiting 0.4 seconds and
		// releasing charges the kick gauge before the shot.
		Do("stick 1 0", "press btnKick", "run 0.4", "release btnKick");
	}

	[Fact]
	public void AFullGaugeNearGoalShootsAndScores()
	{
		ShootFromTwelve();
		Until(() => Game.state == GameManage.State.GOAL, 5);
		Assert.Equal("1", Text("ScoreFrame/txAllyScore"));
		Assert.Equal(1, Game.cntShootAlly);
	}

	[Fact]
	public void AShortPressPassesToATeamMate()
	{
		StartMatch(1);
		Player passer = DribbleAt(-2, 0);
		// The stick points back toward the ally half, and a tap rather than a hold makes the kick
		// a pass.
		Do("stick -1 0", "run 0.3", "tap btnKick");
		Until(() => Game.aiAlly.mainPlayer != passer && Game.aiAlly.mainPlayer.playerStatus.status == PlayerStatus.Status.DRIBBLE, 10);
		// Only one pass is made in this test, so the expected count of 2 includes a pass made
		// before DribbleAt returned.
		Assert.Equal(2, Game.cntPassAlly);
		Assert.True(Game.aiAlly.OnOffence);
	}

	[Fact]
	public void AChipGoesHigh()
	{
		StartMatch(1);
		DribbleAt(0, 0);
		Do("stick 1 0", "press btnChipKick", "run 0.4", "release btnChipKick");
		float top = 0;
		// Step runs 1/60 of a second, so 120 steps cover two seconds while the ball's highest
		// point is recorded.
		for (int i = 0; i < 120; i++) { EngineHost.Step(); top = Mathf.Max(top, Game.ball.transform.position.y); }
		Assert.True(top > 3f);
	}

	/// <summary>The enemy takes the ball from an ally who stands still after the kick-off.</summary>
	static void Defend()
	{
		// This waits until the enemy has the ball, play is running and no pause is pending. The
		// extra 0.1 seconds lets the ally side settle on a defender.
		Until(() => !Game.aiAlly.OnOffence && Game.state == GameManage.State.ONGAME && !Game.OnWait);
		Do("run 0.1");
	}

	[Fact]
	public void SwitchPicksAnotherDefender()
	{
		StartMatch(1);
		Defend();
		Assert.True(Shown("btnSwitch"));
		Player before = Game.aiAlly.mainPlayer;
		Do("tap btnSwitch");
		Assert.NotSame(before, Game.aiAlly.mainPlayer);
		Assert.Equal(PlayerStatus.Status.STEEL, Game.aiAlly.mainPlayer.playerStatus.status);
	}

	[Fact]
	public void SlidingLungesAtTheBall()
	{
		StartMatch(1);
		Defend();
		Player p = Game.aiAlly.mainPlayer;
		Vector3 from = p.transform.position;
		Do("tap btnSliding", "run 0.2");
		// The check needs both the Sliding animation state and more than 1.2 units covered within
		// 0.2 seconds.
		Assert.True(p.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Sliding"));
		Assert.True(Vector3.Distance(from, p.transform.position) > 1.2f);
	}

	[Fact]
	public void TheEnemyAttacksAndShootsAtTheAllyGoal()
	{
		StartMatch(1);
		Defend();
		Until(() => Game.cntShootEnemy > 0);
		Assert.True(Game.ball.transform.position.x < -10f);
		// The shot may end in a goal, a catch by the ally keeper (id 4) or the IsBound state. Any
		// of the three passes the test.
		Until(() => Game.state == GameManage.State.GOAL || Game.aiAlly.GetPlayerById(4).handingBall || Game.aiAlly.IsBound, 5);
	}

	[Fact]
	public void AnEnemyWithNoTeamMateInRangePassesToAnotherNotToHimself()
	{
		StartMatch(1);
		Defend();
		Player passer = Game.aiEnemy.mainPlayer;
		Until(() => passer.playerStatus.status == PlayerStatus.Status.DRIBBLE, 5);
		// The passer stands at x -5 and his team-mates are moved to the far corners at x 17, z
		// ±11, so none is within passing range. The ally defender is set 3 units behind him.
		passer.transform.position = new Vector3(-5, 0, 0);
		for (int m = 0; m < 4; m++)
			if (Enemy(m) != passer) Enemy(m).transform.position = new Vector3(17, 0, m % 2 == 0 ? 11 : -11);
		Game.aiAlly.mainPlayer.transform.position = new Vector3(-8, 0, 0);
		// This is cleared so that the NotSame check below sees only a receiver chosen during the
		// next 0.1 seconds.
		Game.aiEnemy.nextMainPlayer = null;
		Do("run 0.1");
		Assert.Equal(PlayerStatus.Status.KICK, passer.playerStatus.status);
		Assert.NotSame(passer, Game.aiEnemy.nextMainPlayer);
	}

	[Fact]
	public void AGoalIsReplayedAndSkippedAndTheSideThatConcededKicksOff()
	{
		ShootFromTwelve();
		Until(() => Game.state == GameManage.State.REPLAY, 5);
		Do("run 1");
		// After a second of replay the ball is back in front of the goal it entered. That goal
		// lies beyond x 20 on the +x side.
		Assert.True(Game.ball.transform.position.x < 20f);
		Do("tap btnSkip");
		Assert.Equal(GameManage.State.PREPARATION, Game.state);
		Assert.False(Shown("btnSkip"));
		// The enemy conceded, so the enemy kicks off, and its player 1 takes the kick.
		Assert.True(Game.aiEnemy.OnOffence);
		Until(() => Game.state == GameManage.State.ONGAME, 3);
		Assert.Equal(PlayerStatus.Status.KICK, Enemy(1).playerStatus.status);
	}

	[Fact]
	public void TheBallOverTheTouchlineGivesTheOtherSideAKickIn()
	{
		StartMatch(1);
		// Starting at z 11 and pushing toward +z carries the ball over the touchline.
		DribbleAt(3, 11);
		Do("stick 0 1");
		Until(() => Game.state == GameManage.State.THROWIN, 5);
		Assert.Equal("KICK-IN", Text("Comment/Text"));
		Assert.True(Game.aiEnemy.OnOffence);
		// The enemy taker stands at z 12, just beyond the touchline, for the kick-in.
		Assert.Equal(12f, Game.aiEnemy.mainPlayer.transform.position.z);
		Until(() => Game.ball.GetVelocityMagnitude() > 5, 3);
	}

	[Fact]
	public void AKickInThatMissesItsReceiverIsFetchedFromBeyondTheLineAndPlayGoesOn()
	{
		// This timed command script, with no position set by hand, leaves the ally with a kick-in,
		// as the next two asserts confirm.
		Do("run 2", "tap stage1", "tap btnPlay", "run 2.8", "stick 0 1", "run 3.15", "stick 0 0", "run 2.5");
		Assert.Equal(GameManage.State.THROWIN, Game.state);
		Assert.True(Game.aiAlly.OnOffence);
		Do("stick 0 1", "run 0.3", "tap btnKick", "stick 0 0");
		// The kick goes past z 25, which is well beyond the line, so the enemy is given the next
		// kick-in. Play must still reach half time within 90 seconds.
		Until(() => Game.ball.transform.position.z > 25f, 5);
		Until(() => Game.aiEnemy.OnOffence && Game.state == GameManage.State.THROWIN, 15);
		Until(() => Shown("HalfBg/btnNext"), 90);
	}

	[Fact]
	public void AHighBallOverALineIsOut()
	{
		// The chip at 1.5 seconds into the dribble toward +z puts the ball above 2 units when it
		// crosses the touchline.
		Do("run 2", "tap stage1", "tap btnPlay", "run 2.8", "stick 0 1", "run 1.5", "press btnChipKick", "run 0.4", "release btnChipKick", "run 0.5");
		Assert.True(Game.ball.transform.position.y > 2f);
		Until(() => Game.state == GameManage.State.THROWIN, 5);
		Assert.Equal("KICK-IN", Text("Comment/Text"));
		Until(() => Shown("HalfBg/btnNext"), 90);
		// The save is reset for the second case, a high chip over the enemy goal line at z 6,
		// which is wide of the goal.
		Start("");
		StartMatch(1);
		DribbleAt(12, 6);
		Do("stick 1 0", "press btnChipKick", "run 0.4", "release btnChipKick", "stick 0 0");
		Until(() => Text("Comment/Text") == "GOAL CLEARANCE", 3);
		Assert.True(Game.ball.transform.position.y > 2f);
		Until(() => Shown("HalfBg/btnNext"), 90);
	}

	[Fact]
	public void TheDefendersBallOverTheirGoalLineGivesACornerAndAMissedCornerPlaysOn()
	{
		StartMatch(1);
		Defend();
		Transform carrier = Game.aiEnemy.mainPlayer.transform;
		// The enemy carrier is put at x 21.3 facing +x, toward the line behind its own goal. The
		// ball going out there gives the ally a corner.
		carrier.position = new Vector3(21.3f, 0, -8);
		carrier.rotation = Quaternion.Euler(0, 90, 0);
		Until(() => Game.state == GameManage.State.CORNER, 5);
		Assert.Equal("CORNER KICK", Text("Comment/Text"));
		// The corner taker is placed on the corner spot at (20.9, 0, -11.6).
		Assert.Equal(new Vector3(20.9f, 0, -11.6f), Ally(0).transform.position);
		Assert.Equal(PlayerStatus.Status.CORNER, Ally(0).playerStatus.status);
		// The stick aims back toward the middle, and a tap takes the corner.
		Do("stick -1 0.3", "run 0.2", "tap btnKick", "stick 0 0");
		Until(() => Game.ball.GetVelocityMagnitude() > 5, 3);
		Until(() => Shown("HalfBg/btnNext"), 90);
	}

	[Fact]
	public void TheAttackersBallOverTheGoalLineGivesAGoalClearance()
	{
		StartMatch(1);
		// The ally dribbles at x 21.2 over the enemy goal line, outside the goal. This gives a
		// goal clearance, which the enemy keeper (id 4) takes in hand.
		DribbleAt(21.2f, -8);
		Until(() => Game.aiEnemy.GetPlayerById(4).handingBall, 5);
		Assert.Equal("GOAL CLEARANCE", Text("Comment/Text"));
		Until(() => Game.state == GameManage.State.ONGAME && Game.IsBallFree, 5);
		Assert.True(Game.ball.transform.position.x < 19f);
	}

	[Fact]
	public void PauseHoldsTheGameUntilResumedAndRetireLeaves()
	{
		StartMatch(1);
		Do("run 1", "tap btnPause");
		string clock = Text("Timer");
		Do("run 1");
		// While paused, game time stops, so the timer text stays the same for a second.
		Assert.Equal(clock, Text("Timer"));
		Assert.True(Shown("PauseMenu"));
		Do("tap btnResume");
		Assert.Equal(GameManage.State.ONGAME, Game.state);
		Assert.Equal(1f, Time.timeScale);
		// Escape toggles between pause and play.
		Do("key escape");
		Assert.Equal(GameManage.State.PAUSE, Game.state);
		Do("key escape");
		Assert.Equal(GameManage.State.ONGAME, Game.state);
		Do("tap btnPause", "tap btnRetire", "run 2");
		Assert.Equal("select", Scene);
	}

	[Fact]
	public void HalfTimeShowsTheFiguresAndTheSecondHalfSwapsEnds()
	{
		StartMatch(1);
		// This jumps the clock to 57 seconds of play, so half time comes about 3 seconds later.
		ClockTo(19);
		Until(() => Shown("HalfBg/btnNext"), 20);
		Assert.Equal("0", Text("HalfBg/txAllyScore"));
		Assert.EndsWith("%", Text("HalfBg/txPossesionAlly"));
		Assert.Equal(Game.cntPassAlly.ToString(), Text("HalfBg/txPassAlly"));
		Do("tap btnNext");
		Assert.True(Game.IsSecondHalf);
		// At half time the ends swap: the ally now plays toward -x at GoalB, and the enemy kicks
		// off the second half from minute 20.
		Assert.Equal(-1, Ally(0).fieldDirection);
		Assert.Equal("GoalB", Ally(0).goal.name);
		Assert.True(Game.aiEnemy.OnOffence);
		Until(() => Game.state == GameManage.State.ONGAME, 3);
		Assert.StartsWith("２０", Text("Timer"));
	}

	/// <summary>Plays on to the full-time result.</summary>
	static void FullTime()
	{
		// The clock jumps to minute 19 in the first half and to minute 39 in the second, so each
		// half ends about three seconds later.
		ClockTo(19);
		Until(() => Shown("HalfBg/btnNext"), 20);
		Do("tap btnNext");
		Until(() => Game.state == GameManage.State.ONGAME, 3);
		ClockTo(39);
		Until(() => Shown("ResultBg/btnNext"), 20);
	}

	[Fact]
	public void FullTimeShowsTheResultStarsCoinsAndExperience()
	{
		StartMatch(3);
		FullTime();
		int gd = int.Parse(Text("ResultBg/txAllyScore")) - int.Parse(Text("ResultBg/txEnemyScore"));
		// Stars come from the goal difference: a loss gives 0, a draw 1, a one-goal win 2 and two
		// goals or more 3. Each missing star costs 5 of 20 coins, so a 1-0 win pays 20 - 5 = 15.
		int stars = gd < 0 ? 0 : gd >= 2 ? 3 : gd + 1;
		int coins = 20 - new[] { 15, 10, 5, 0 }[stars];
		Assert.Equal(stars > 0, Shown("star0"));
		Assert.Equal("COIN    +" + coins, Text("addCoinTx"));
		Assert.Equal("EXP     +600", Text("addExpTx"));
		// A new save starts with 100 coins.
		Assert.Equal(100 + coins, DB.instance.CurrentCoin);
		// The level rises only after the experience animation has run for two seconds.
		Do("run 2");
		Assert.Equal(2, DB.instance.LVs[0]);
		Assert.Equal("2", Text("lvExp0/txLv"));
		Assert.Equal(gd, DB.instance.GetScoreSeat(1, 3, true).Single(s => s.teamId == 0).goalDefference);
	}

	[Fact]
	public void ALeaguesLastStageShowsTheTableTrophyAndBonus()
	{
		StartMatch(10);
		FullTime();
		int coins = DB.instance.CurrentCoin;
		Do("tap btnNext");
		Assert.True(Shown("RankList"));
		// Of the 12 rows, the one whose team is FGD FC gives the ally rank. Ranks 1 to 3 show
		// trophies0 to trophies2, and any lower rank shows txTrophies3.
		int rank = int.Parse(Text("RankList/row" + Enumerable.Range(0, 12).First(i => Text("row" + i + "/team") == "FGD FC") + "/rank"));
		Assert.True(Shown(rank <= 3 ? "trophies" + (rank - 1) : "txTrophies3"));
		Do("tap btnLeagueEnd");
		Assert.Equal("100", Text("txLeagueBonusNum"));
		Do("tap btnPopOk", "run 2");
		Assert.Equal(coins + 100, DB.instance.CurrentCoin);
		Assert.Equal("select", Scene);
	}

	[Fact]
	public void AfterTheResultTheGameIsSavedAnAdShownAndTheTitleBack()
	{
		StartMatch(2);
		FullTime();
		Admob ad = Get<Admob>("Admob");
		Do("run 2", "tap btnNext", "run 2");
		Assert.Equal("select", Scene);
		// The private flag is read by reflection. It is true once the interstitial ad has been
		// shown and closed.
		Assert.True((bool)typeof(Admob).GetField("is_close_interstitial", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ad));
		Assert.Contains("LV0\t2", Saved);
		// The same save with AdDisable set to 1 must not show the ad.
		Start(Saved + "AdDisable\t1\n");
		StartMatch(2);
		FullTime();
		ad = Get<Admob>("Admob");
		Do("run 2", "tap btnNext", "run 2");
		Assert.False((bool)typeof(Admob).GetField("is_close_interstitial", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ad));
	}

	[Fact]
	public void SceneryMovesInItsStadiums()
	{
		// Stage 25 has a moving Tube, and stage 45 has a Yacht that bobs up and down.
		StartMatch(25);
		Vector3 tube = Get<Transform>("Tube").position;
		Do("run 1");
		Assert.NotEqual(tube, Get<Transform>("Tube").position);
		Start("");
		StartMatch(45);
		float y = Get<Transform>("Yacht0").position.y;
		Do("run 0.5");
		Assert.NotEqual(y, Get<Transform>("Yacht0").position.y);
	}

	[Fact]
	public void SoundsPlayByNameAndNotWhenSoundIsOff()
	{
		StartMatch(31);
		AudioSource se = Get<AudioSource>("MainGameManager/audioSe");
		Assert.Equal("clipKickoff", se.lastOneShot.name);
		// After the goal clip, the crowd clip is the last one-shot played.
		Game.gameSound.put("clipGoal");
		Assert.Equal("clipCrowd", se.lastOneShot.name);
		Start("Sound\t0\n");
		StartMatch(1);
		se = Get<AudioSource>("MainGameManager/audioSe");
		// With Sound 0 in the save the effects source is muted and plays nothing.
		Assert.True(se.mute);
		Assert.Null(se.lastOneShot);
	}
}
