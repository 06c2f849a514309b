// The game's rules: save data, the league table, the clock, goals, restarts, steals,
// the keeper, the reward, the kick gauge and the store.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
	[Fact]
	public void StaminaKeepsThePartOfAPeriodAndStopsAtFive()
	{
		DateTime from = DateTime.Now.AddMinutes(-70);
		// Stamina was 1 with recovery started 70 minutes ago. At one point per half hour this
		// gives 1 + 2 = 3, and the 10 leftover minutes are kept by moving StartRecover 60 minutes
		// on.
		Start("Stamina\t1\nStartRecover\t" + from.Ticks + "\n");
		Assert.Equal(3, DB.instance.CurrentStamina);
		Assert.Equal(from.AddMinutes(60), DB.instance.StartRecover);
		// 3 + 4 would be 7, but stamina stops at 5.
		DB.instance.AddStamina(4);
		Assert.Equal(5, DB.instance.CurrentStamina);
		// Spending from full stamina restarts the recovery timer at the present moment.
		DB.instance.SubtractStamina();
		Assert.True((DateTime.Now - DB.instance.StartRecover).TotalSeconds < 5);
		Start(Saved);
		Assert.Equal(4, DB.instance.CurrentStamina);
	}

	[Fact]
	public void ExperienceCarriesOverALevelAndStopsAtFifty()
	{
		DB db = DB.instance;
		float next = db.GetPlayerMasterInfo(0).nextExp;
		// AddExp returns true on a level-up, and exp beyond nextExp carries over: next + 10 leaves
		// 10 at level 2.
		Assert.True(db.AddExp(0, next + 10));
		Assert.Equal(2, db.LVs[0]);
		Assert.Equal(10f, db.EXPs[0], 3);
		Assert.False(db.AddExp(0, 1));
		// A huge amount stops at level 50 with 0 exp, and no further level-up is reported.
		Assert.True(db.AddExp(0, 1e7f));
		Assert.Equal(50, db.LVs[0]);
		Assert.Equal(0f, db.EXPs[0]);
		Assert.False(db.AddExp(0, 100));
		// AddExp alone does not write the save, so the reload is back at level 1. Only after
		// writeLvExp does the level stay at 2.
		Start(Saved);
		Assert.Equal(1, DB.instance.LVs[0]);
		DB.instance.AddExp(0, next);
		DB.instance.writeLvExp(0);
		Start(Saved);
		Assert.Equal(2, DB.instance.LVs[0]);
	}

	[Fact]
	public void StageResultsAreKeptAndPutBackIntoTheTable()
	{
		DB.instance.SetResultData(13, 2, 4);
		ScoreSeat me = DB.instance.GetScoreSeat(2, 3, true).Single(s => s.teamId == 0);
		// Points are 3 per win and 1 per draw, so 1 win and 2 draws make 5.
		Assert.Equal(new[] { 1, 2, 0, 2, 5 }, new[] { me.win, me.draw, me.loose, me.goalDefference, me.point });
		Start(Saved);
		me = DB.instance.GetScoreSeat(2, 10, true).Single(s => s.teamId == 0);
		Assert.Equal(2, me.goalDefference);
		Assert.Equal(12, me.point);
	}

	[Fact]
	public void TheLeagueTableOrdersByPointsThenGoalDifferenceThenTeam()
	{
		ScoreSeat[] t = DB.instance.GetScoreSeat(5, 10, true);
		// All 12 teams have played 10 games each at this point.
		Assert.Equal(Enumerable.Range(1, 12), t.Select(s => s.rank));
		Assert.All(t, s => Assert.Equal(10, s.win + s.draw + s.loose));
		Assert.All(t, s => Assert.Equal(3 * s.win + s.draw, s.point));
		for (int i = 1; i < 12; i++) {
			ScoreSeat a = t[i - 1], b = t[i];
			Assert.True(a.point > b.point || a.point == b.point && (a.goalDefference > b.goalDefference
				|| a.goalDefference == b.goalDefference && a.teamId < b.teamId));
		}
		// Every goal one team scores is conceded by another, so goal differences sum to zero.
		Assert.Equal(0, DB.instance.GetScoreSeat(1, 1, true).Sum(s => s.goalDefference));
	}

	[Fact]
	public void AddedTimeWaitsForAFastFreeBallAndALateGoalDoesNotCount()
	{
		StartMatch(1);
		DribbleAt(-2, 0);
		Do("stick -1 0", "run 0.2", "tap btnKick");
		// A fast free ball keeps the match going when added time begins at minute 20. The half
		// ends only afterwards, and a goal after that changes nothing.
		Until(() => Game.IsBallFree && Game.ball.GetVelocityMagnitude() > 8, 2);
		ClockTo(20);
		Do("run 0.1");
		Assert.True(Game.timer.OnAdditionalTime);
		Assert.Equal(GameManage.State.ONGAME, Game.state);
		Until(() => Game.state == GameManage.State.PREPARATION, 5);
		Assert.Equal("HALF TIME", Text("Comment/Text"));
		Game.Goal("GoalF");
		Assert.Equal(0, Game.currentGd);
	}

	[Fact]
	public void GoalsCountForTheSideThatAttacksThatEndInEachHalf()
	{
		StartMatch(1);
		// In the first half the ally attacks GoalF. A second goal while the state is GOAL is
		// ignored, so the score stays 1.
		Game.Goal("GoalF");
		Assert.Equal(GameManage.State.GOAL, Game.state);
		Game.Goal("GoalB");
		Assert.Equal("1", Text("ScoreFrame/txAllyScore"));
		Game.state = GameManage.State.ONGAME;
		Game.Goal("GoalB");
		Game.state = GameManage.State.ONGAME;
		Game.IsSecondHalf = true;
		// In the second half the ends swap, so GoalB counts for the ally. A GoalF while the enemy
		// keeper holds the ball does not count, giving 2-1.
		Game.Goal("GoalB");
		Game.state = GameManage.State.ONGAME;
		Game.aiEnemy.GetPlayerById(4).handingBall = true;
		Game.Goal("GoalF");
		Assert.Equal("2", Text("ScoreFrame/txAllyScore"));
		Assert.Equal("1", Text("ScoreFrame/txEnemyScore"));
		Assert.Equal(1, Game.currentGd);
	}

	[Fact]
	public void OverTheGoalLineItIsACornerOnlyWhenTheDefendersPutItThere()
	{
		StartMatch(1);
		AIController ally = Game.aiAlly;
		foreach (int half in new[] { 1, -1 }) {
			// For each half and each end, a ball over the goal line is a corner only when the side
			// defending that end last had it.
			ally.ReCort(half);
			foreach (float x in new[] { 22f, -22f })
				foreach (bool attacking in new[] { true, false }) {
					Game.ball.transform.position = new Vector3(x, 0.11f, 3);
					ally.OnOffence = attacking;
					// Over the end that the ally attacks, a corner needs the ally to have defended.
					Assert.Equal(Mathf.Sign(x) == half ? !attacking : attacking, ally.IsCorner());
				}
		}
	}

	[Fact]
	public void StealsWaitHalfASecondExceptTheKeepers()
	{
		StartMatch(1);
		DribbleAt(0, 0);
		// A second steal within half a second is ignored, but the keeper's steal takes effect at
		// once. After 0.5 seconds an ordinary steal works again.
		Game.Steel();
		Assert.False(Game.aiAlly.OnOffence);
		Game.Steel();
		Assert.False(Game.aiAlly.OnOffence);
		Game.Steel(true);
		Assert.True(Game.aiAlly.OnOffence);
		Do("run 0.5");
		Game.Steel();
		Assert.False(Game.aiAlly.OnOffence);
	}

	[Fact]
	public void ADefenderCutsOutASlowBallButNotAFastOne()
	{
		StartMatch(1);
		Until(() => !Game.aiAlly.OnOffence && Game.state == GameManage.State.ONGAME && !Game.OnWait);
		Do("run 0.6");
		Player defender = Game.aiAlly.mainPlayer;
		Game.aiEnemy.mainPlayer.playerStatus.status = PlayerStatus.Status.OFFENCE;
		for (int m = 0; m < 4; m++) Enemy(m).transform.position = new Vector3(15, 0, -11 + m);
		// The ball starts at the defender's feet. At speed 15 it gets away, but at speed 3 the
		// defender wins it.
		Game.ball.Stop(defender.transform.position);
		Game.ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 15);
		EngineHost.Step();
		Assert.False(Game.aiAlly.OnOffence);
		Game.ball.Stop(defender.transform.position);
		Game.ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
		EngineHost.Step();
		Assert.True(Game.aiAlly.OnOffence);
	}

	[Fact]
	public void TheKeeperCatchesWhatHeCanReachAndConcedesTheRest()
	{
		StartMatch(1);
		PlayerGK gk = (PlayerGK)Enemy(4);
		Vector3 target = new Vector3(20.9f, 1, 0);
		// Only the last argument differs: 2 makes the keeper concede, while 1 makes him catch.
		gk.GKSetCatch(target, gk.grab, 0.05f, 2);
		Assert.True(gk.shouldGoal);
		gk.GKSetCatch(target, gk.grab, 0.05f, 1);
		Assert.False(gk.shouldGoal);
		Assert.Equal(PlayerStatus.Status.CATCHING, gk.playerStatus.status);
		Assert.True(gk.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IdleG"));
		Game.ball.Stop(gk.transform.position + new Vector3(0, 0.5f, 0));
		EngineHost.Step();
		Assert.True(gk.handingBall);
		Assert.True(Game.aiEnemy.OnOffence);
	}

	[Fact]
	public void StarsFollowTheGoalDifferenceAndEachMissingStarCostsCoins()
	{
		StartMatch(5);
		Star star = Get<Star>("star");
		Assert.Equal(new[] { 0, 1, 2, 3, 3 }, new[] { -1, 0, 1, 2, 5 }.Select(star.SetStar));
		Achievement reward = Get<Achievement>("ResultBg");
		Score score = Get<Score>("ScoreFrame");
		int coins = DB.instance.CurrentCoin;
		// Scores add up across rounds: 0-0 pays 10, 1-0 pays 15, 2-0 pays 20 and 2-3 pays 5,
		// following 20 minus 5 per missing star.
		foreach (var (ally, enemy, paid) in new[] { (0, 0, 10), (1, 0, 15), (1, 0, 20), (0, 3, 5) }) {
			for (int i = 0; i < ally; i++) score.AddScore(true);
			for (int i = 0; i < enemy; i++) score.AddScore(false);
			reward.SetInfo();
			Assert.Equal(coins += paid, DB.instance.CurrentCoin);
		}
	}

	[Fact]
	public void TheKickGaugeFillsToHalfAndAReleaseKicksWithDoubleItsValue()
	{
		StartMatch(1);
		Player p = DribbleAt(-2, 0);
		UnityEngine.UI.Slider gauge = Get<UnityEngine.UI.Slider>("sliderGauge");
		Do("stick 0 -1", "press btnKick", "run 0.2");
		// After 0.2 seconds the gauge reads about 0.28. After 0.7 seconds it stops just above
		// half, and a second press does not reset it.
		Assert.Equal(0.28f, gauge.value, 1);
		Do("run 0.5");
		Assert.InRange(gauge.value, 0.5f, 0.53f);
		Do("press btnKick");
		Assert.InRange(gauge.value, 0.5f, 0.53f);
		Do("release btnKick");
		Assert.False(Shown("gaugeObj"));
		Assert.Equal(0f, gauge.value);
		// power 2 x 0.5 sends the pass to the full 14 units
		Assert.InRange(Vector3.Distance(Get<Transform>("TargetMarker").position, p.transform.position), 13.9f, 14.6f);
		Until(() => Game.ball.GetVelocityMagnitude() > 1, 2);
		// The stick pointed to -z, so the pass travels toward -z.
		Assert.True(Game.ball.GetVelocity().z < -5);
	}

	[Fact]
	public void APaidStorePurchaseAddsCoinsAndEndsAds()
	{
		UnityEngine.Purchasing.UnityPurchasing.StandInPaid = true;
		// The 700-coin pack brings the default 100 coins to 800 and turns ads off. Both are still
		// set after a reload.
		Do("run 2", "tap btnAddCoin", "tap btn700");
		Assert.Equal(800, DB.instance.CurrentCoin);
		Assert.True(DB.instance.AdDisable);
		Start(Saved);
		Assert.Equal(800, DB.instance.CurrentCoin);
		Assert.True(DB.instance.AdDisable);
	}
}
