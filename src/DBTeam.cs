/*
 * A fixed team catalogue. TeamInfo carries formation, name, color and reward values, and DBTeam's
 * constructor fills ids 0 to 51 of a 101-slot array, leaving the other slots null. getInfo reads a
 * team by id, and SetMyFormation changes team 0's formation after construction.
 */
using UnityEngine;

public class TeamInfo {

	public int formationId;
	public float speed;
	public float colliderRadius;
	public float gkSaveRatio;
	public string name;
	public string color;
	public int achieveCoin;
	public int achieveExp;

}

public class DBTeam {

	/// <summary>
	/// Slots 52 to 100 are never filled, so getInfo returns null for them, and ids above 100 throw.
	/// </summary>
	public TeamInfo[] teamInfo = new TeamInfo[101];

	public DBTeam () {

		this.setTeams ();
	}

	public TeamInfo getInfo (int tid) {

		return this.teamInfo [tid];

	}

	/// <summary>
	/// Only team 0 can change formation after construction; it starts at 4, while every other team
	/// uses 0 to 3.
	/// </summary>
	public void SetMyFormation(int fid){

		this.teamInfo [0].formationId = fid;
	}

	private void setTeamInfo (int id, int fid, string nm, string cl, int c, int e) {

		this.teamInfo [id] = new TeamInfo ();
		this.teamInfo [id].formationId = fid;
		this.teamInfo [id].name = nm;
		this.teamInfo [id].color = cl;
		this.teamInfo [id].achieveCoin = c;
		this.teamInfo [id].achieveExp = e;

	}

	private void setTeams() {

		// Ids line up with DBGameResult's season shift. Season s uses (s−1)×10 + 1 to 11, so
		// season 1 uses 1–11 and season 5 uses 41–51, and ids 11, 21, 31 and 41 each belong to two
		// seasons in a row.
		this.setTeamInfo (0, 4, "FGD FC", "0", 0, 0);

		// Part A
		this.setTeamInfo (1, 0, "BULGAM FC", "red", 20, 500);
		// achieveExp is 450 + 50×id for ids 1 to 51, so id 11 gives 1000 and id 51 gives 3000.
		// achieveCoin rises by block: 20, 25, 30, 35, 40, then 50 and 60. Id 51 repeats id 1's
		// name and color but with the largest rewards.
		this.setTeamInfo (2, 1, "DAFAM", "blue", 20, 550);
		this.setTeamInfo (3, 2, "UAWFET", "yellow", 20, 600);
		this.setTeamInfo (4, 3, "KUZO AC", "orange", 20, 650);
		this.setTeamInfo (5, 0, "YUM FC", "blue", 20, 700);
		this.setTeamInfo (6, 1, "GINT FC", "yellow", 20, 750);
		this.setTeamInfo (7, 2, "WABANK", "red", 20, 800);
		this.setTeamInfo (8, 3, "SAKYM", "eb", 20, 850);
		this.setTeamInfo (9, 0, "ZAGDED FC", "yellow", 20, 900);
		this.setTeamInfo (10, 1, "STYEP", "red", 20, 950);
		this.setTeamInfo (11, 2, "BASTW FC", "blue", 25, 1000);

		// Part B s2
		this.setTeamInfo (12, 3, "SANSE FC", "orange", 25, 1050);
		this.setTeamInfo (13, 1, "ROWUNEL", "yellow", 25, 1100);
		this.setTeamInfo (14, 3, "CHAEQO", "eb", 25, 1150);
		this.setTeamInfo (15, 0, "KGAKUE", "green", 25, 1200);
		this.setTeamInfo (16, 2, "LINQU FC", "eb", 25, 1250);
		this.setTeamInfo (17, 1, "RAMRO", "red", 25, 1300);
		this.setTeamInfo (18, 3, "SPID AC", "green", 25, 1350);
		this.setTeamInfo (19, 0, "BCNMN", "blue", 25, 1400);
		this.setTeamInfo (20, 2, "KWQH", "eb", 25, 1450);

		// Part C s3
		this.setTeamInfo (21, 3, "IAWX FC", "orange", 30, 1500);
		this.setTeamInfo (22, 2, "FIANDG", "green", 30, 1550);
		this.setTeamInfo (23, 1, "EONQD", "red", 30, 1600);
		this.setTeamInfo (24, 0, "ENSMM", "blue", 30, 1650);
		this.setTeamInfo (25, 3, "POKWMA", "red", 30, 1700);
		this.setTeamInfo (26, 2, "WRN FC", "blue", 30, 1750);
		this.setTeamInfo (27, 1, "NPDDQU", "red", 30, 1800);
		this.setTeamInfo (28, 0, "UNDIMR", "yellow", 30, 1850);
		this.setTeamInfo (29, 1, "SMDSQ FC", "blue", 30, 1900);
		this.setTeamInfo (30, 2, "QUDNA", "red", 30, 1950);

		// Part D s4
		this.setTeamInfo (31, 3, "YBEFFE", "blue", 35, 2000);
		this.setTeamInfo (32, 0, "VXVXG", "purple", 35, 2050);
		this.setTeamInfo (33, 1, "GHQSZ", "red", 35, 2100);
		this.setTeamInfo (34, 2, "TUMN AC", "orange", 35, 2150);
		this.setTeamInfo (35, 3, "WRNDHA", "blue", 35, 2200);
		this.setTeamInfo (36, 0, "PUNFS", "red", 35, 2250);
		this.setTeamInfo (37, 1, "OHWE FC", "green", 35, 2300);
		this.setTeamInfo (38, 2, "MYLFZ", "eb", 35, 2350);
		this.setTeamInfo (39, 3, "NOHZLT", "green", 35, 2400);
		this.setTeamInfo (40, 0, "HOIHOE", "orange", 35, 2450);

		// Part E s5
		this.setTeamInfo (41, 2, "DHSCS", "blue", 40, 2500);
		this.setTeamInfo (42, 3, "YOGO FC", "red", 40, 2550);
		this.setTeamInfo (43, 1, "DIFCY", "yellow", 40, 2600);
		this.setTeamInfo (44, 2, "HTAIHT", "blue", 40, 2650);
		this.setTeamInfo (45, 0, "ESLKT FC", "blue", 40, 2700);
		this.setTeamInfo (46, 3, "OWMD AC", "purple", 40, 2750);
		this.setTeamInfo (47, 1, "UQBKT", "blue", 40, 2800);
		this.setTeamInfo (48, 2, "VPBPXP", "red", 40, 2850);
		this.setTeamInfo (49, 0, "ZBG", "eb", 40, 2900);

		// Part F s6
		this.setTeamInfo (50, 3, "SUDO FC", "red", 50, 2950);

		// Part F s7
		this.setTeamInfo (51, 0, "BULGAM FC", "red", 60, 3000);

	}
		

}
