/*
 * Holds a fixed fixture table for 12-team league seasons and answers queries on it. The
 * constructor writes six matches per round for ten rounds in each of seasons 1 to 5, which is 300
 * rows in all. Each row goes through setResultInfo, which shifts team ids by season. getInfo gives
 * standings code every row up to a given round, while GetInfoSingle and OverwriteResultInfo read
 * and replace the scores of team 0's matches.
 */
using UnityEngine;
using System.Linq;

public class DBGameResult {

	private int index;
	/// <summary>
	/// Sized for exactly 5 seasons × 10 rounds × 6 matches, so one more setResultInfo call would
	/// write past the end and throw.
	/// </summary>
	public GameResult[] gameResults = new GameResult[300];

	public DBGameResult () {

		// Seasons 1 to 4 share one table and season 5 is filled last, so season 5's rows sit at
		// indexes 240 to 299.
		for (int i = 1; i < 5; i++) {

			setResults (i);
		}

		// 最終結果
		setFinalResults(5);

	}

	/// <summary>
	/// Returns every match of season s from round 1 through round pld, so a table can be rebuilt
	/// for any point in the season; a pld of 0 gives an empty array.
	/// </summary>
	public GameResult[] getInfo (int s, int pld) {

		return gameResults.Where (r => r.season == s && r.played <= pld).ToArray();

	}

	/// <summary>
	/// Writes the next row at index. gd is the goal difference from teamIdA's side, which is how
	/// DBScoreSeat reads it, and g defaults to 0. Team 0 keeps id 0 in every season, while every
	/// other id moves up by ten per season: in season 3, id 2 becomes 22 and id 10 becomes 30.
	/// </summary>
	private void setResultInfo (int s, int pld, int tida, int tidb, int d, int g=0) {

		if (tida != 0) {

			tida += ((s - 1) * 10);
		}

		// teamIdB is shifted without a check because the tables pass 0 only as the first team.
		tidb += ((s - 1) * 10);

		this.gameResults [index] = new GameResult ();
		this.gameResults [index].season = s;
		this.gameResults [index].played = pld;
		this.gameResults [index].teamIdA = tida;
		this.gameResults [index].teamIdB = tidb;
		this.gameResults [index].gd = d;
		this.gameResults [index].myScore = g;

		index++;

	}

	/// <summary>
	/// Replaces gd and myScore of the one match between team 0 and the already shifted id tidb.
	/// Team 0 meets a different block of ids in each season (1–10, 11–20, … 41–50), so at most one
	/// row matches. An id with no such row makes SingleOrDefault return null and the assignment
	/// throw.
	/// </summary>
	public void OverwriteResultInfo(int tidb, int gd, int g){

		gameResults.Where(r=>r.teamIdA==0 && r.teamIdB==tidb).SingleOrDefault().gd = gd;
		gameResults.Where(r=>r.teamIdA==0 && r.teamIdB==tidb).SingleOrDefault().myScore = g;

	}

	/// <summary>
	/// Uses the same lookup as OverwriteResultInfo and returns null when team 0 never meets tidb.
	/// </summary>
	public GameResult GetInfoSingle(int tidb){

		return gameResults.Where(r=>r.teamIdA==0 && r.teamIdB==tidb).SingleOrDefault();

	}
		
	/// <summary>
	/// In round r, team 0 meets team r, and each id from 0 to 11 appears exactly once per round;
	/// DBScoreSeat's per-round SingleOrDefault depends on that. Team 0's rows hold gd 0 until they
	/// are overwritten.
	/// </summary>
	private void setResults (int s) {

		setResultInfo (s, 1, 0, 1, 0);
		setResultInfo (s, 1, 2, 10, -2);
		setResultInfo (s, 1, 3, 9, 0);
		setResultInfo (s, 1, 4, 8, -1);
		setResultInfo (s, 1, 5, 7, -1);
		setResultInfo (s, 1, 6, 11, -3);

		setResultInfo (s, 2, 0, 2, 0);
		setResultInfo (s, 2, 1, 11, -1);
		setResultInfo (s, 2, 3, 10, -2);
		setResultInfo (s, 2, 4, 9, -1);
		setResultInfo (s, 2, 5, 8, 1);
		setResultInfo (s, 2, 6, 7, -2);

		setResultInfo (s, 3, 0, 3, 0);
		setResultInfo (s, 3, 1, 2, -1);
		setResultInfo (s, 3, 4, 10, -2);
		setResultInfo (s, 3, 5, 9, -1);
		setResultInfo (s, 3, 6, 8, 1);
		setResultInfo (s, 3, 7, 11, -1);

		setResultInfo (s, 4, 0, 4, 0);
		setResultInfo (s, 4, 1, 3, -1);
		setResultInfo (s, 4, 2, 11, -2);
		setResultInfo (s, 4, 5, 10, -3);
		setResultInfo (s, 4, 6, 9, -4);
		setResultInfo (s, 4, 7, 8, -2);

		setResultInfo (s, 5, 0, 5, 0);
		setResultInfo (s, 5, 1, 4, -1);
		setResultInfo (s, 5, 2, 3, 0);
		setResultInfo (s, 5, 6, 10, -1);
		setResultInfo (s, 5, 7, 9, 0);
		setResultInfo (s, 5, 8, 11, -2);

		setResultInfo (s, 6, 0, 6, 0);
		setResultInfo (s, 6, 1, 5, -1);
		setResultInfo (s, 6, 2, 4, 0);
		setResultInfo (s, 6, 3, 11, -2);
		setResultInfo (s, 6, 7, 10, -1);
		setResultInfo (s, 6, 8, 9, 1);

		setResultInfo (s, 7, 0, 7, 0);
		setResultInfo (s, 7, 1, 6, -1);
		setResultInfo (s, 7, 2, 5, 0);
		setResultInfo (s, 7, 3, 4, -1);
		setResultInfo (s, 7, 8, 10, -1);
		setResultInfo (s, 7, 9, 11, 0);

		setResultInfo (s, 8, 0, 8, 0);
		setResultInfo (s, 8, 1, 7, -1);
		setResultInfo (s, 8, 2, 6, 0);
		setResultInfo (s, 8, 3, 5, -1);
		setResultInfo (s, 8, 4, 11, -2);
		setResultInfo (s, 8, 9, 10, 1);

		setResultInfo (s, 9, 0, 9, 0);
		setResultInfo (s, 9, 1, 10, 1);
		setResultInfo (s, 9, 2, 8, 0);
		setResultInfo (s, 9, 3, 7, -1);
		setResultInfo (s, 9, 4, 6, 1);
		setResultInfo (s, 9, 5, 11, -2);

		setResultInfo (s, 10, 0, 10, 0);
		setResultInfo (s, 10, 1, 11, -1);
		setResultInfo (s, 10, 2, 9, -3);
		setResultInfo (s, 10, 3, 8, -1);
		setResultInfo (s, 10, 4, 7, 1);
		setResultInfo (s, 10, 5, 6, -2);

	}

	/// <summary>
	/// Uses the same pairings as setResults, but the sign of gd is flipped in most of team 11's
	/// matches, and a few other rows differ too, such as round 9's match between teams 1 and 10.
	/// </summary>
	private void setFinalResults (int s) {

		setResultInfo (s, 1, 0, 1, 0);
		setResultInfo (s, 1, 2, 10, -2);
		setResultInfo (s, 1, 3, 9, 0);
		setResultInfo (s, 1, 4, 8, -1);
		setResultInfo (s, 1, 5, 7, -1);
		setResultInfo (s, 1, 6, 11, 3);

		setResultInfo (s, 2, 0, 2, 0);
		setResultInfo (s, 2, 1, 11, 1);
		setResultInfo (s, 2, 3, 10, -2);
		setResultInfo (s, 2, 4, 9, -1);
		setResultInfo (s, 2, 5, 8, 1);
		setResultInfo (s, 2, 6, 7, -2);

		setResultInfo (s, 3, 0, 3, 0);
		setResultInfo (s, 3, 1, 2, -1);
		setResultInfo (s, 3, 4, 10, -2);
		setResultInfo (s, 3, 5, 9, -1);
		setResultInfo (s, 3, 6, 8, 1);
		setResultInfo (s, 3, 7, 11, 1);

		setResultInfo (s, 4, 0, 4, 0);
		setResultInfo (s, 4, 1, 3, -1);
		setResultInfo (s, 4, 2, 11, 2);
		setResultInfo (s, 4, 5, 10, -3);
		setResultInfo (s, 4, 6, 9, -4);
		setResultInfo (s, 4, 7, 8, -2);

		setResultInfo (s, 5, 0, 5, 0);
		setResultInfo (s, 5, 1, 4, -1);
		setResultInfo (s, 5, 2, 3, 0);
		setResultInfo (s, 5, 6, 10, -1);
		setResultInfo (s, 5, 7, 9, 1);
		setResultInfo (s, 5, 8, 11, 2);

		setResultInfo (s, 6, 0, 6, 0);
		setResultInfo (s, 6, 1, 5, -1);
		setResultInfo (s, 6, 2, 4, 0);
		setResultInfo (s, 6, 3, 11, 2);
		setResultInfo (s, 6, 7, 10, -1);
		setResultInfo (s, 6, 8, 9, 1);

		setResultInfo (s, 7, 0, 7, 0);
		setResultInfo (s, 7, 1, 6, -1);
		setResultInfo (s, 7, 2, 5, 0);
		setResultInfo (s, 7, 3, 4, -1);
		setResultInfo (s, 7, 8, 10, -1);
		setResultInfo (s, 7, 9, 11, 0);

		setResultInfo (s, 8, 0, 8, 0);
		setResultInfo (s, 8, 1, 7, -1);
		setResultInfo (s, 8, 2, 6, 0);
		setResultInfo (s, 8, 3, 5, -1);
		setResultInfo (s, 8, 4, 11, 2);
		setResultInfo (s, 8, 9, 10, 1);

		setResultInfo (s, 9, 0, 9, 0);
		setResultInfo (s, 9, 1, 10, -1);
		setResultInfo (s, 9, 2, 8, 0);
		setResultInfo (s, 9, 3, 7, -1);
		setResultInfo (s, 9, 4, 6, 1);
		setResultInfo (s, 9, 5, 11, 2);

		setResultInfo (s, 10, 0, 10, 0);
		setResultInfo (s, 10, 1, 11, 1);
		setResultInfo (s, 10, 2, 9, -3);
		setResultInfo (s, 10, 3, 8, -1);
		setResultInfo (s, 10, 4, 7, 1);
		setResultInfo (s, 10, 5, 6, -2);

	}

}
