// What the title screen does, run through the start's commands.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : Play
{
	[Fact]
	public void FadeInBringsTheStageMenuWithStaminaAndCoins()
	{
		// The stage menu appears only after the two-second fade-in.
		Assert.False(Shown("stageMenu"));
		Do("run 2");
		Assert.True(Shown("stageMenu"));
		Assert.False(Shown("black"));
		Assert.Equal("5 / 5", Text("txStamina"));
		Assert.Equal("100", Text("txCoin"));
	}

	[Fact]
	public void StaminaComesBackOnePointPerHalfHour()
	{
		// Stamina was 2 with recovery started 65 minutes ago. Two whole half hours give 4, and the
		// new value is written to the save at once.
		Start("Stamina\t2\nStartRecover\t" + DateTime.Now.AddMinutes(-65).Ticks + "\n");
		Assert.Equal("4 / 5", Text("txStamina"));
		Assert.Equal(4, DB.instance.CurrentStamina);
		Assert.Contains("Stamina\t4", Saved);
	}

	[Fact]
	public void TabsSwitchBetweenStagesAndTeam()
	{
		Do("run 2", "tap btnTabTeam");
		Assert.True(Shown("teamUI"));
		Assert.False(Shown("stageMenu"));
		Do("tap btnTabGame");
		Assert.True(Shown("stageMenu"));
		Assert.False(Shown("teamUI"));
	}

	[Fact]
	public void EscapeClosesPopUpsThenAsksToQuit()
	{
		// Escape first closes the coin pop-up and then the stage dialog. Only with nothing open
		// does it ask to quit.
		Do("run 2", "tap btnAddCoin", "key escape");
		Assert.False(Shown("popAddCoin"));
		Do("tap stage1", "key escape");
		Assert.False(Shown("dialog"));
		Assert.False(Shown("popQuit"));
		Do("key escape");
		Assert.True(Shown("popQuit"));
		Do("tap no");
		Assert.False(Shown("popQuit"));
		Do("key escape", "tap yes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void CoinShopOpensOverTheStoreAndAPurchaseStaysUnpaid()
	{
		Do("run 2", "tap btnAddCoin");
		Assert.True(Shown("popAddCoin"));
		Do("tap btnCoinClose");
		Assert.False(Shown("popAddCoin"));
		// on the title screen reached again after a match
		Do("tap stage1", "tap btnPlay", "run 5", "tap btnPause", "tap btnRetire", "run 5", "tap btnAddCoin");
		Assert.Equal("select", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// No store prices are known here, so each shows "--".
		Assert.Equal("--", Text("txPrice120"));
		Assert.Equal("--", Text("txPrice6000"));
		var log = new System.IO.StringWriter();
		Console.SetOut(log);
		Do("tap btn120");
		// The purchase fails, so coins stay at 100 and ads are not turned off.
		Assert.Contains("OnPurchaseFailed", log.ToString());
		Assert.Equal(100, DB.instance.CurrentCoin);
		Assert.DoesNotContain("AdDisable", Saved);
	}

	[Fact]
	public void SoundTurnsOffAndOnAndIsKept()
	{
		Do("run 2", "tap btnTabTeam", "tap btnSound");
		Assert.True(Get<AudioSource>("audioBgm").mute);
		Assert.True(Shown("btnSoundNo"));
		// The sound setting is kept in the save, and turning it back on unmutes the effects.
		Start(Saved);
		Assert.False(DB.instance.IsSound);
		Do("tap btnTabTeam", "tap btnSoundNo");
		Assert.False(Get<AudioSource>("audioSe").mute);
		Assert.True(DB.instance.IsSound);
	}

	[Fact]
	public void AStageStartsItsMatchForOneStamina()
	{
		// Stage 12 names its opponent in the dialog. Playing it costs one point of stamina, 5 down
		// to 4.
		Do("run 2", "tap stage12");
		Assert.Equal("SANSE FC", Text("txDialogTeam"));
		Do("tap btnPlay", "run 1");
		Assert.Equal("gameB", Scene);
		Assert.Equal(4, DB.instance.CurrentStamina);
		Assert.Equal(12, DB.instance.SelectedStageId);
	}

	[Fact]
	public void NoStaminaStartsNothing()
	{
		// With no stamina and recovery just started, Play stays on the title screen.
		Start("Stamina\t0\nStartRecover\t" + DateTime.Now.Ticks + "\n");
		Do("run 2", "tap stage1", "tap btnPlay", "run 2");
		Assert.Equal("select", Scene);
		Assert.Equal(0, DB.instance.CurrentStamina);
	}

	[Fact]
	public void APlayersStatsShowAndKeepersShowKickCatchAgility()
	{
		Do("run 2", "tap btnTabTeam", "tap player3");
		Assert.Equal("SHOOT  78", Text("txShoot"));
		Assert.Equal("PHYSICAL  125", Text("txPhysical"));
		// The keeper (player 4) shows KICK, CATCH and AGILITY in the places of the field stats.
		Do("tap player4");
		Assert.StartsWith("KICK", Text("txShoot"));
		Assert.StartsWith("CATCH", Text("txPhysical"));
		Assert.StartsWith("AGILITY", Text("txSpeed"));
		Assert.Equal("1", Text("txLv"));
	}

	[Fact]
	public void UnlockingCostsCoinsOrAsksForMore()
	{
		// Player 5 costs 300 coins, which the default 100 cannot cover, so the shortage pop-up
		// shows the price. With 1000 coins the unlock leaves 700.
		Do("run 2", "tap btnTabTeam", "tap player5", "tap btnUnlock");
		Assert.True(Shown("popNotCoin"));
		Assert.Equal("300", Text("txNotCoinNum"));
		Start("Coin\t1000\n");
		Do("run 2", "tap btnTabTeam", "tap player5", "tap btnUnlock", "tap btnUnlockOk", "run 1");
		Assert.Equal(0, DB.instance.IsLocks[5]);
		Assert.Equal("700", Text("txCoin"));
		Assert.False(Shown("lock5"));
		Assert.True(Shown("btnSet"));
		Start(Saved);
		Assert.Equal(0, DB.instance.IsLocks[5]);
		Assert.Equal(700, DB.instance.CurrentCoin);
	}

	[Fact]
	public void BuyingExperienceRaisesTheLevel()
	{
		Do("run 2", "tap btnTabTeam", "tap player1", "tap btnAddExp");
		// With 100 coins the dearest exp pack cannot be bought. Pack A costs 25, which leaves 75.
		Assert.False(Get<Button>("btnExpC").interactable);
		Do("tap btnExpA", "run 2");
		Assert.Equal(75, DB.instance.CurrentCoin);
		Assert.True(DB.instance.LVs[1] > 1);
		Assert.Equal(DB.instance.LVs[1].ToString(), Text("txLv"));
		Assert.Contains("LV1\t" + DB.instance.LVs[1], Saved);
		// another player tapped while the exp is still being added
		Do("tap btnAddExp", "tap btnExpA", "run 0.3", "tap player2", "run 2");
		Assert.Equal(1, DB.instance.LVs[2]);
		Assert.Contains("LV1\t" + DB.instance.LVs[1], Saved);
	}

	[Fact]
	public void APlayerGoesIntoASlotAndKeepersOnlyIntoTheLast()
	{
		Start("Coin\t5000\n");
		// Player 9, a keeper, is refused for slot 0 but accepted in slot 4. The field player 6 is
		// refused for slot 4 but accepted in slot 2.
		Do("run 2", "tap btnTabTeam", "tap player9", "tap btnUnlock", "tap btnUnlockOk", "tap btnSet", "tap magnet0");
		Assert.Equal(0, DB.instance.StartMembers[0]);
		Do("tap magnet4", "run 1");
		Assert.Equal(9, DB.instance.StartMembers[4]);
		Assert.Same(Resources.Load<Sprite>("texture/magnets/pr9"), Get<Image>("magnet4").sprite);
		Do("tap player6", "tap btnUnlock", "tap btnUnlockOk", "tap btnSet", "tap magnet4");
		Assert.Equal(9, DB.instance.StartMembers[4]);
		Do("tap magnet2", "tap btnTabGame", "run 1");
		Start(Saved);
		Assert.Equal(new[] { 0, 1, 6, 3, 9 }, DB.instance.StartMembers);
	}

	[Fact]
	public void DraggedFormationIsSavedOnLeavingTheTab()
	{
		Vector3 before = DB.instance.GetInitPosition(0, 1);
		// This drag of 36, -44 moves the stored position 2 units down in both x and z. It is saved
		// on leaving the team tab.
		Do("run 2", "tap btnTabTeam", "drag magnet1 36 -44", "tap btnTabGame", "run 1");
		Vector3 after = DB.instance.GetInitPosition(0, 1);
		Assert.Equal(before.x - 2, after.x, 3);
		Assert.Equal(before.z - 2, after.z, 3);
		Start(Saved);
		Assert.Equal(after, DB.instance.GetInitPosition(0, 1));
	}

	[Fact]
	public void TeamColourCyclesAndIsKept()
	{
		// The colour cycles through five values, so four more taps bring it back to 0.
		Do("run 2", "tap btnTabTeam", "tap btnColor");
		Assert.Equal(1, DB.instance.CurrentColor);
		Assert.True(Shown("goBtnColors1"));
		Assert.False(Shown("goBtnColors0"));
		Assert.Same(Resources.Load<Sprite>("texture/emblem/emblem_0_1"), Get<Image>("imgMainEmblem").sprite);
		Do("tap btnColor", "tap btnColor", "tap btnColor", "tap btnColor");
		Assert.Equal(0, DB.instance.CurrentColor);
		Assert.Contains("Color\t0", Saved);
	}

	[Fact]
	public void TotalEvaluationSumsTheStartersAndFollowsAChange()
	{
		Do("run 2", "tap btnTabTeam");
		Assert.Equal(Total().ToString(), Text("txTotalEval"));
		// Player 13 is unlocked for 0 coins and put into slot 0. The total must then follow the
		// new starter.
		DB.instance.UnlockPlayer(13, 0);
		Do("tap player13", "tap btnSet", "tap magnet0", "run 1");
		Assert.Equal(Total().ToString(), Text("txTotalEval"));
	}

	static int Total()
	{
		float t = 0;
		foreach (int p in DB.instance.StartMembers) {
			PlayerMaster m = DB.instance.GetPlayerMasterInfo(p);
			// A player's evaluation is shoot + physical + speed, summed over the five starters and
			// rounded.
			t += m.shoot + m.physical + m.speed;
		}
		return Mathf.RoundToInt(t);
	}
}
