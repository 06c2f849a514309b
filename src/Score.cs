using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match score board: both team names and the goals of each side.
/// </summary>
public class Score : MonoBehaviour {

	[SerializeField]
	private Text txAllyName;
	[SerializeField]
	private Text txEnemyName;
	[SerializeField]
	private Text txAllyScore;
	[SerializeField]
	private Text txEnemyScore;

	private int scoreAlly;
	private int scoreEnemy;

	/// <summary>
	/// Shows the player's team against the given opponent at 0 - 0.
	/// </summary>
	public void SetInfo(TeamInfo enemy) {
		txAllyName.text = DB.instance.GetTeamInfo(0).name;
		txEnemyName.text = enemy.name;
		scoreAlly = scoreEnemy = 0;
		txAllyScore.text = txEnemyScore.text = "0";
	}

	public void AddScore(bool isAlly) {
		if (isAlly) txAllyScore.text = (++scoreAlly).ToString();
		else txEnemyScore.text = (++scoreEnemy).ToString();
	}

	public int GetScore(bool isAlly) {
		return isAlly ? scoreAlly : scoreEnemy;
	}
}
