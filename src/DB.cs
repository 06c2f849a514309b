using UnityEngine;
using System;

public class GameResult {

	public int season;
	public int played;
	public int teamIdA;
	public int teamIdB;
	public int gd;
	public int myScore;

}

/// <summary>
/// The save data (kept in PlayerPrefs) and the game tables. Change methods save what they change,
/// except AddExp, which writeLvExp saves.
/// </summary>
public class DB {

	public static DB instance = new DB();

	private DBPlayerMaster playerMaster = new DBPlayerMaster();
	private DBTeam team = new DBTeam();
	private DBScoreSeat scoreSeat = new DBScoreSeat();

	/// <summary>
	/// Stage 1..50 chosen on the stage menu. Its opponent is team SelectedStageId.
	/// </summary>
	public int SelectedStageId = 1;

	public int[] StartMembers = new int[5];
	public int[] LVs = new int[14];
	public float[] EXPs = new float[14];
	public int[] IsLocks = new int[14];
	public int[] UnlockCosts = { 0, 0, 0, 0, 0, 300, 400, 500, 600, 700, 800, 1000, 1200, 1500 };

	public int CurrentCoin { get; private set; }
	public int CurrentColor { get; private set; }
	public int CurrentStamina { get; private set; }
	public bool IsSound { get; private set; }
	public bool AdDisable { get; private set; }
	public DateTime StartRecover { get; private set; }

	// The player's own formation, null until SetFormation saves one.
	private Vector3[] myFormation;

	// (x, z) of members 0..4 for direction 1, by formationId. Members 0 and 1 are the forwards,
	// member 4 the keeper.
	private static readonly float[,] formations = {
		{ -6, -3,  -6, 3,  -11, -5,  -11, 5,  -19, 0 },
		{ -5, -2,  -8, 6,  -8, -7,  -13, 0,  -19, 0 },
		{ -6, -1,  -9, 7,  -12, -6,  -14, 2,  -19, 0 },
		{ -5, -5,  -5, 5,  -9, 0,  -13, 0,  -19, 0 },
		{ -6, -3,  -7, 5,  -11, -6,  -14, 3,  -19, 0 },
	};

	// (x, z) of members 0..4 for the corner at (20.9, 0, -11.6): [0] defending, [1] attacking.
	private static readonly float[,] corners = {
		{ 16.5f, -2.5f,  14.5f, 1.5f,  18.5f, 2.5f,  12, -4,  19.8f, 0 },
		{ 20.9f, -11.6f,  15, -3,  13, 2,  17, 3.5f,  -10, 0 },
	};

	public DB () {

		CurrentCoin = PlayerPrefs.GetInt ("Coin", 100);
		CurrentColor = PlayerPrefs.GetInt ("Color", 0);
		IsSound = PlayerPrefs.GetInt ("Sound", 1) == 1;
		AdDisable = PlayerPrefs.GetInt ("AdDisable", 0) == 1;
		CurrentStamina = PlayerPrefs.GetInt ("Stamina", 5);
		StartRecover = new DateTime (long.Parse (PlayerPrefs.GetString ("StartRecover", DateTime.Now.Ticks.ToString ())));

		for (int p = 0; p < 14; p++) {
			LVs [p] = PlayerPrefs.GetInt ("LV" + p, 1);
			EXPs [p] = PlayerPrefs.GetFloat ("EXP" + p, 0);
			IsLocks [p] = PlayerPrefs.GetInt ("IsLock" + p, p < 5 ? 0 : 1);
		}

		if (PlayerPrefs.HasKey ("FormX0")) myFormation = new Vector3[5];
		for (int m = 0; m < 5; m++) {
			StartMembers [m] = PlayerPrefs.GetInt ("StartMember" + m, m);
			if (myFormation != null) myFormation [m] = new Vector3 (PlayerPrefs.GetFloat ("FormX" + m), 0, PlayerPrefs.GetFloat ("FormZ" + m));
		}

		for (int s = 1; s <= 50; s++) {
			if (PlayerPrefs.HasKey ("ResultGd" + s)) scoreSeat.Overwrite (s, PlayerPrefs.GetInt ("ResultGd" + s), PlayerPrefs.GetInt ("ResultG" + s));
		}
	}

	public void AddCoin (int c) {
		CurrentCoin += c;
		PlayerPrefs.SetInt ("Coin", CurrentCoin);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// In memory only (called every frame); writeLvExp saves. True if a level was gained.
	/// </summary>
	public bool AddExp (int p, float exp) {
		bool up = false;
		if (LVs [p] >= 50) return false;
		EXPs [p] += exp;
		while (LVs [p] < 50 && EXPs [p] >= GetPlayerMasterInfo (p).nextExp) {
			EXPs [p] -= GetPlayerMasterInfo (p).nextExp;
			LVs [p]++;
			up = true;
		}
		if (LVs [p] >= 50) EXPs [p] = 0;
		return up;
	}

	public void writeLvExp (int p) {
		PlayerPrefs.SetInt ("LV" + p, LVs [p]);
		PlayerPrefs.SetFloat ("EXP" + p, EXPs [p]);
		PlayerPrefs.Save ();
	}

	public void UnlockPlayer (int p, int cost) {
		IsLocks [p] = 0;
		CurrentCoin -= cost;
		PlayerPrefs.SetInt ("IsLock" + p, 0);
		PlayerPrefs.SetInt ("Coin", CurrentCoin);
		PlayerPrefs.Save ();
	}

	public void ChangeColor (int c) {
		CurrentColor = c;
		PlayerPrefs.SetInt ("Color", c);
		PlayerPrefs.Save ();
	}

	public void ChangeSound (bool on) {
		IsSound = on;
		PlayerPrefs.SetInt ("Sound", on ? 1 : 0);
		PlayerPrefs.Save ();
	}

	public void SetAdDisable () {
		AdDisable = true;
		PlayerPrefs.SetInt ("AdDisable", 1);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Saves the five positions (direction 1) and the starters.
	/// </summary>
	public void SetFormation (Vector3[] five) {
		myFormation = new Vector3[5];
		for (int m = 0; m < 5; m++) {
			myFormation [m] = new Vector3 (five [m].x, 0, five [m].z);
			PlayerPrefs.SetFloat ("FormX" + m, five [m].x);
			PlayerPrefs.SetFloat ("FormZ" + m, five [m].z);
			PlayerPrefs.SetInt ("StartMember" + m, StartMembers [m]);
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Keeps the player's result against stage's team (the opponent id equals the stage id).
	/// </summary>
	public void SetResultData (int stage, int gd, int goals) {
		scoreSeat.Overwrite (stage, gd, goals);
		PlayerPrefs.SetInt ("ResultGd" + stage, gd);
		PlayerPrefs.SetInt ("ResultG" + stage, goals);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// n recovered points, up to 5. Recovery by time moves StartRecover on by n periods of 30
	/// minutes, so the rest of a period is kept; a bought point leaves the clock alone.
	/// </summary>
	public void AddStamina (int n, bool buy = false) {
		CurrentStamina = Mathf.Min (5, CurrentStamina + n);
		if (!buy) StartRecover = StartRecover.AddMinutes (30 * n);
		saveStamina ();
	}

	/// <summary>
	/// One play. The recovery clock starts when the stamina leaves 5.
	/// </summary>
	public void SubtractStamina () {
		if (CurrentStamina >= 5) StartRecover = DateTime.Now;
		CurrentStamina = Mathf.Max (0, CurrentStamina - 1);
		saveStamina ();
	}

	private void saveStamina () {
		PlayerPrefs.SetInt ("Stamina", CurrentStamina);
		PlayerPrefs.SetString ("StartRecover", StartRecover.Ticks.ToString ());
		PlayerPrefs.Save ();
	}

	public PlayerMaster GetPlayerMasterInfo (int p) {
		return playerMaster.getInfo (p, LVs [p]);
	}

	public PlayerMaster GetEnemyMasterInfo (int stage) {
		return playerMaster.getInfoEnemy (stage);
	}

	public TeamInfo GetTeamInfo (int id) {
		return team.getInfo (id);
	}

	public ScoreSeat[] GetScoreSeat (int season, int played, bool notDes) {
		return scoreSeat.getSeats (season, played, notDes);
	}

	/// <summary>
	/// "coin" or "exp": the reward of the selected stage's team.
	/// </summary>
	public int GetAchieveNum (string kind) {
		TeamInfo t = GetTeamInfo (SelectedStageId);
		return kind == "coin" ? t.achieveCoin : t.achieveExp;
	}

	/// <summary>
	/// Start position for direction 1: team 0's saved formation if any, else its formationId's table.
	/// </summary>
	public Vector3 GetInitPosition (int teamId, int member) {
		if (teamId == 0 && myFormation != null) return myFormation [member];
		int f = GetTeamInfo (teamId).formationId;
		return new Vector3 (formations [f, member * 2], 0, formations [f, member * 2 + 1]);
	}

	/// <summary>
	/// Layout for the corner at (20.9, 0, -11.6); member 0 takes the kick when attacking.
	/// </summary>
	public Vector3 GetCornerPosition (bool isOffence, int member) {
		int s = isOffence ? 1 : 0;
		return new Vector3 (corners [s, member * 2], 0, corners [s, member * 2 + 1]);
	}

}
