// The scenes that the engine would load from its scene files: the title screen `select` and the match
// (`gameA` to `gameE`, one stadium per league), with their placeholder assets.
using System;
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>Registers the scenes and the assets that Resources.Load finds.</summary>
	public static void Register()
	{
		EngineHost.RegisterScene("select", BuildSelect);
		foreach (string s in new[] { "gameA", "gameB", "gameC", "gameD", "gameE" }) {
			string name = s;
			EngineHost.RegisterScene(name, () => BuildMatch(name));
		}
		for (int i = 0; i < 14; i++) EngineHost.RegisterAsset("Prefab/Players/player_num" + i, Model(null, "player_num" + i));
	}

	static void BuildSelect()
	{
		Transform root = Build.Obj(null, "Select", typeof(Select), typeof(SelectGame), typeof(SelectTeam)).transform;
		Build.Obj(root, "black", typeof(Animator), typeof(SelectFrameEventReceiver)).GetComponent<Animator>().runtimeAnimatorController = Build.FadeController();
		foreach (string p in new[] { "popAddCoin/btnCoinClose", "popNotCoin/buy", "popNotCoin/close", "popNotCoin/txNotCoinNum", "popQuit/yes", "popQuit/no" })
			Build.Obj(root, p, typeof(Button));
		Build.Fill(root.GetComponent<Select>(), root);
		Purchaser purchaser = Build.Add<Purchaser>(root, "popAddCoin");
		Build.Set(purchaser, "selectMain", root.GetComponent<Select>());
		Build.Fill(purchaser, purchaser.transform);

		Transform games = Build.Find(root, "gameUI");
		for (int i = 1; i <= 50; i++) Build.Obj(games, "stageMenu/stage" + i);
		foreach (string p in new[] { "txDialogTeam", "txDialogStamina", "btnPlay", "btnClose" }) Build.Obj(games, "dialog/" + p);
		Build.Fill(root.GetComponent<SelectGame>(), games);

		Transform team = Build.Find(root, "teamUI");
		foreach (string p in new[] { "btnExpA", "btnExpB", "btnExpC", "btnExpD", "btnExpClose" }) Build.Obj(team, "popExpAdd/" + p);
		foreach (string p in new[] { "txPopUnlockCost", "btnUnlockOk", "btnUnlockCancel" }) Build.Obj(team, "popUnlock/" + p);
		for (int i = 0; i < 5; i++) Build.Obj(team, "formation/magnet" + i);
		for (int i = 0; i < 14; i++)
			Build.Obj(team, "bgMain/player" + i + "/lock" + i, typeof(Animator), typeof(SelectFrameEventReceiver))
				.GetComponent<Animator>().runtimeAnimatorController = Build.UiController();
		Build.Obj(team, "lvExp/btnAddExp");
		Build.Obj(team, "btnUnlock/txUnlockCost");
		Build.Fill(root.GetComponent<SelectTeam>(), team);

		Build.Hide(root, "black", "popAddCoin", "popNotCoin", "popQuit", "stageMenu", "dialog", "backBlack", "popExpAdd", "popUnlock", "eff");
		for (int i = 0; i < 14; i++) Build.Hide(root, "lock" + i);
		for (int i = 0; i < 5; i++) {
			Build.Hide(root, "goBtnColors" + i);
			Build.Hide(Build.Find(root, "magnet" + i), "lineH", "lineV");
		}
	}

	/// <summary>A player's model: animator, frame events, the ball at his feet and the body.</summary>
	static GameObject Model(Transform parent, string name)
	{
		GameObject m = Build.Obj(parent, name, typeof(Animator), typeof(FrameEventReceiver));
		m.GetComponent<Animator>().runtimeAnimatorController = PlayerController();
		m.transform.localRotation = Quaternion.Euler(0, 90, 0);
		Build.Obj(m.transform, "ball_p", typeof(SkinnedMeshRenderer));
		// The model faces along its -x, so the ball in front of the feet sits at -x.
		Build.Obj(m.transform, "Armature/Ball_P").transform.localPosition = new Vector3(-0.5f, 0.11f, 0);
		Build.Obj(m.transform, "body", typeof(Renderer));
		return m;
	}

	/// <summary>The players' placeholder clips with the events and transitions the scripts use.</summary>
	static RuntimeAnimatorController PlayerController()
	{
		var c = new RuntimeAnimatorController().AddClip("Idle", 1f, true);
		foreach (var k in new[] { ("Pass", 0.5f, 0.4f), ("KickSmall", 0.6f, 0.45f), ("KickBig", 0.9f, 0.5f), ("KickHeal", 0.7f, 0.45f),
			("KickVolleyRight", 0.8f, 0.4f), ("KickVolleyLeft", 0.8f, 0.4f), ("KickOverhead", 0.9f, 0.5f), ("GKKickLow", 1f, 0.5f), ("GKKickHigh", 1f, 0.5f) })
			c.AddClip(k.Item1, k.Item2, false, (k.Item3, "kickImpact"), (1f, "endMotion")).AddTransition(k.Item1, null, 0, "Idle");
		c.AddClip("Trap", 0.4f, false, (1f, "endTrap")).AddTransition("Trap", null, 0, "DribbleSlow");
		foreach (string t in new[] { "TrapUp", "TrapHead" })
			c.AddClip(t, 0.7f, false, (1f, "endTrap")).AddTransition(t, null, 0, "DribbleSlow")
				.AddTransition(t, "KickPower", 3, "KickVolleyRight").AddTransition(t, "KickPower", 4, "KickOverhead");
		c.AddClip("LostBall", 0.6f, false, (1f, "endLost")).AddTransition("LostBall", null, 0, "RunSlow");
		c.AddClip("Sliding", 0.8f, false).AddTransition("Sliding", null, 0, "RunSteel");
		foreach (string s in new[] { "GKJumpLeft", "GKJumpRight", "GKSaveLeft", "GKSaveRight", "GKSaveCenter" })
			c.AddClip(s, s.StartsWith("GKJump") ? 1.2f : 0.8f, false, (1f, "endMotion")).AddTransition(s, null, 0, "IdleA");
		c.AddClip("GKCatchLow", 0.8f, false).AddClip("GKCatchHigh", 0.8f, false);
		return c;
	}

	static void BuildMatch(string scene)
	{
		GameObject manager = Build.Obj(null, "MainGameManager", typeof(GameManage), typeof(GameUI), typeof(GameSound), typeof(Replay));
		GameManage gm = manager.GetComponent<GameManage>();
		Build.Fill(manager.GetComponent<GameSound>(), manager.transform);

		Ball ball = Build.Obj(null, "Ball", typeof(Ball), typeof(Rigidbody), typeof(SphereCollider)).GetComponent<Ball>();
		SphereCollider bc = ball.GetComponent<SphereCollider>();
		bc.radius = 0.11f;
		bc.isTrigger = true;
		ball.transform.position = new Vector3(0, 0.11f, 0);
		Build.Set(ball, "targetMarker", Build.Obj(null, "TargetMarker"));
		gm.ball = ball;

		gm.goalF = Goal("GoalF", 1, ball);
		gm.goalB = Goal("GoalB", -1, ball);
		// all the ground beyond each line, at any height: touchlines from z ±12.1, goal lines from x ±21.5
		for (int s = -1; s <= 1; s += 2) {
			Trigger("SideLine", new Vector3(0, 500, (12.1f + 500) * s), new Vector3(43, 1000, 1000));
			Trigger("CornerLine", new Vector3((21.5f + 500) * s, 500, 0), new Vector3(1000, 1000, 2000));
		}

		gm.aiAlly = Team("Players", false, ball).GetComponent<AIControllerAlly>();
		gm.aiEnemy = Team("Enemies", true, ball).GetComponent<AIControllerEnemy>();
		gm.timer = Build.Obj(null, "Timer", typeof(Text), typeof(TimeManager)).GetComponent<TimeManager>();
		gm.cameraController = Build.Obj(null, "Main Camera", typeof(CameraController)).GetComponent<CameraController>();
		gm.admob = Build.Obj(null, "Admob", typeof(Admob)).GetComponent<Admob>();
		if (scene == "gameC") Build.Obj(null, "Tube", typeof(TubeRoll)).transform.position = new Vector3(0, 25, 30);
		if (scene == "gameE")
			for (int i = 0; i < 2; i++) Build.Obj(null, "Yacht" + i, typeof(YachtMove)).transform.position = new Vector3(-30 + 60 * i, 0, 40);

		Transform ui = Build.Obj(null, "Canvas").transform;
		Build.Obj(ui, "black", typeof(Animator), typeof(SelectFrameEventReceiver)).GetComponent<Animator>().runtimeAnimatorController = Build.FadeController();
		Build.Obj(ui, "joyStick", typeof(UnityStandardAssets.CrossPlatformInput.Joystick));
		Build.Obj(ui, "btnKick", typeof(ButtonK));
		Build.Obj(ui, "btnChipKick", typeof(ButtonK));
		Build.Obj(ui, "Comment/Text", typeof(Text));
		Build.Obj(ui, "gaugeObj/sliderGauge", typeof(Slider));
		foreach (string p in new[] { "PauseMenu/btnResume", "PauseMenu/btnRetire", "popBonus/btnPopOk", "popBonus/txLeagueBonusNum", "RankList/btnLeagueEnd" })
			Build.Obj(ui, p);
		Score score = Build.Add<Score>(ui, "ScoreFrame");
		Build.Fill(score, score.transform);

		RankList ranks = Build.Add<RankList>(ui, "RankList");
		Build.Fill(ranks, ranks.transform);
		for (int i = 0; i < 12; i++) {
			foreach (string c in new[] { "rank", "team", "pld", "w", "d", "l", "gd", "pt" }) Build.Obj(ranks.transform, "row" + i + "/" + c, typeof(Text));
			Build.Obj(ranks.transform, "row" + i + "/emblem", typeof(Image));
		}

		foreach (string panel in new[] { "ResultBg", "HalfBg" }) {
			Result r = Build.Add<Result>(ui, panel);
			Build.Set(r, "score", score);
			Build.Fill(r, r.transform);
		}
		Achievement achieve = Build.Add<Achievement>(ui, "ResultBg");
		Build.Set(achieve, "score", score);
		for (int i = 0; i < 5; i++) {
			LvExp lv = Build.Add<LvExp>(achieve.transform, "lvExp" + i);
			Build.Fill(lv, lv.transform, "btnAddExp", "eff", "effAnimator", "effEventReceiver");
		}
		Build.Fill(achieve, achieve.transform);
		Build.Fill(manager.GetComponent<GameUI>(), ui);

		Build.Hide(ui, "black", "Comment", "AdditionalTime", "ResultBg", "HalfBg", "RankList", "PauseMenu", "gaugeObj", "particleLast",
			"popBonus", "btnLeagueEnd", "btnSkip", "btnSwitch", "btnSliding");
		for (int i = 0; i < 4; i++) Build.Hide(ui, "txTrophies" + i);
		for (int i = 0; i < 3; i++) Build.Hide(ui, "trophies" + i);
	}

	/// <summary>A goal on its line: its shot points, its net and its trigger just inside.</summary>
	static GameObject Goal(string name, int side, Ball ball)
	{
		GameObject g = Build.Obj(null, name, typeof(Goal));
		g.transform.position = new Vector3(20.9f * side, 0, 0);
		g.transform.rotation = Quaternion.Euler(0, side == 1 ? 0 : 180, 0);
		foreach (var p in new[] { ("C", 1f, 0f), ("CU", 1.9f, 0f), ("CD", 0.1f, 0f), ("R", 1f, -1f), ("L", 1f, 1f), ("RD", 0.1f, -1f),
			("LD", 0.1f, 1f), ("RU", 1.9f, -1f), ("LU", 1.9f, 1f), ("RR", 1f, -1.4f), ("LL", 1f, 1.4f) })
			Build.Obj(g.transform, "Points/Point_" + p.Item1).transform.localPosition = new Vector3(0, p.Item2, p.Item3);
		Build.Obj(g.transform, "goal5/net", typeof(Cloth));
		GameObject t = Build.Obj(g.transform, "GoalTrigger", typeof(GoalTrigger), typeof(BoxCollider));
		BoxCollider box = t.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0.45f, 1, 0);
		box.size = new Vector3(0.9f, 2, 3);
		Build.Set(t.GetComponent<GoalTrigger>(), "ballRg", ball.GetComponent<Rigidbody>());
		return g;
	}

	static void Trigger(string name, Vector3 center, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<LineTrigger>();
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = center;
		box.size = size;
	}

	/// <summary>A team: its controller with pointer and cursor, and five players (member 4 the
	/// keeper); the enemy's models stand in the scene, the ally's come from the prefabs.</summary>
	static GameObject Team(string name, bool enemy, Ball ball)
	{
		GameObject team = Build.Obj(null, name, enemy ? typeof(AIControllerEnemy) : typeof(AIControllerAlly));
		AIController ai = team.GetComponent<AIController>();
		ai.pointer = Build.Obj(team.transform, "pointer");
		ai.cursor = Build.Obj(team.transform, "cursor");
		for (int m = 0; m < 5; m++) {
			Type[] kind = m == 4 ? new[] { typeof(PlayerGK), typeof(PlayerStatusGK) } : new[] { typeof(Player), typeof(PlayerStatus) };
			GameObject go = Build.Obj(team.transform, (enemy ? "Enemy" : "Player") + m, kind[0], kind[1], typeof(BoxCollider));
			go.tag = "Player";
			BoxCollider box = go.GetComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0, 1, 0);
			box.size = new Vector3(0.9f, 2, 0.9f);
			SphereCollider feet = Build.Obj(go.transform, "localBallCol", typeof(SphereCollider)).GetComponent<SphereCollider>();
			feet.isTrigger = true;
			feet.radius = 0.35f;
			feet.transform.localPosition = new Vector3(0, 0.3f, 0.6f);
			Player p = go.GetComponent<Player>();
			p.MemberID = m;
			p.IsEnemy = enemy;
			p.ball = ball;
			if (enemy) Model(go.transform, "player_v06fbx");
		}
		return team;
	}
}
