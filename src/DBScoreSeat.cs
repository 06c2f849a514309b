/*
 * Builds a league table from its own DBGameResult. getSeats tallies all 12 teams over rounds 1 to
 * pld, sorts them and numbers their ranks. The other methods pass team 0's match scores through to
 * the same instance, so overwritten results show up in later tables.
 */
using UnityEngine;
using System.Linq;

public class ScoreSeat {

	public int rank;
	public int teamId;
	public int played;
	public int win;
	public int draw;
	public int loose;
	public int goalDefference;
	public int point;

}

public class DBScoreSeat{

	private DBGameResult dbGameResult = new DBGameResult();
	private ScoreSeat[] scoreSeats = new ScoreSeat[12];

	public DBScoreSeat () {
	}

	public ScoreSeat[] getSeats (int se, int pld, bool notDes) {

		GameResult[] results = dbGameResult.getInfo (se, pld);

		// Ids follow DBGameResult's shift: team 0 plus (se−1)×10 + 1 to 11, so season 2 gives 0
		// and 11–21.
		for (int i = 0; i < 12; i++) { 

			ScoreSeat scoreSeat = new ScoreSeat ();

			scoreSeat.teamId = i;

			if (i != 0) {

				scoreSeat.teamId += ((se - 1) * 10);
			}

			scoreSeat.played = pld;

			// Needs pld ≤ 10, because beyond that no match is found, rr is null and reading gd
			// throws.
			for (int pl = 1; pl <= pld; pl++) {

				GameResult rr = results.Where(r => r.played == pl)
					.Where (r => r.teamIdA == scoreSeat.teamId || r.teamIdB == scoreSeat.teamId)
					.SingleOrDefault();

				int gd = rr.gd;

				// gd is stored from teamIdA's side, so it is negated for the other team: a row
				// with −2 counts as a win by 2 for teamIdB.
				if (rr.teamIdA != scoreSeat.teamId) {

					gd *= -1;
				}

				if (gd > 0) {

					scoreSeat.win++;
					scoreSeat.point += 3;

				} else if (gd == 0) {

					scoreSeat.draw++;
					scoreSeat.point += 1;

				} else {

					scoreSeat.loose++;
				}

				scoreSeat.goalDefference += gd;

			}

			scoreSeats [i] = scoreSeat;
		}

	// Teams level on points and goal difference are ordered by team id, ascending when notDes is
	// true and descending otherwise; with pld 0 the order rests on team id alone.
	if (notDes) {

			scoreSeats = scoreSeats.OrderByDescending (s => s.point).ThenByDescending (s => s.goalDefference).ThenBy(s => s.teamId).ToArray ();

		} else {

			scoreSeats = scoreSeats.OrderByDescending (s => s.point).ThenByDescending (s => s.goalDefference).ThenByDescending (s => s.teamId).ToArray ();
		}

		for (int i = 0; i < 12; i++) {

			scoreSeats [i].rank = i + 1;
		}

		return	scoreSeats;

	}

	public void Overwrite(int teamB, int gd, int g){
		dbGameResult.OverwriteResultInfo (teamB, gd, g);
	}

	public int GetGd(int teamB){

		return dbGameResult.GetInfoSingle (teamB).gd;
	}

	public int GetG(int teamB){

		return dbGameResult.GetInfoSingle (teamB).myScore;
	}
}
