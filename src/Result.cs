using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The half-time and full-time result panels: teams, score and the match counts of GameManage.
/// </summary>
public class Result : MonoBehaviour {

	[SerializeField]
	private Score score;
	[SerializeField]
	private Text txAllyName;
	[SerializeField]
	private Text txEnemyName;
	[SerializeField]
	private Text txAllyScore;
	[SerializeField]
	private Text txEnemyScore;
	[SerializeField]
	private Text txPossesionAlly;
	[SerializeField]
	private Text txPossesionEnemy;
	[SerializeField]
	private Text txAreaAlly;
	[SerializeField]
	private Text txAreaEnemy;
	[SerializeField]
	private Text txPassAlly;
	[SerializeField]
	private Text txPassEnemy;
	[SerializeField]
	private Text txShootAlly;
	[SerializeField]
	private Text txShootEnemy;
	[SerializeField]
	private Button btnNext;

	private GameManage gameManager;
	private bool full;

	void Awake() {
		btnNext.onClick.AddListener(next);
	}

	/// <summary>
	/// Called before the panel is shown (and so possibly before its Awake).
	/// </summary>
	public void SetInfo(bool full) {
		this.full = full;
		gameManager = GameObject.Find("MainGameManager").GetComponent<GameManage>();
		txAllyName.text = DB.instance.GetTeamInfo(0).name;
		txEnemyName.text = DB.instance.GetTeamInfo(DB.instance.SelectedStageId).name;
		txAllyScore.text = score.GetScore(true).ToString();
		txEnemyScore.text = score.GetScore(false).ToString();
		setShare(txPossesionAlly, txPossesionEnemy, gameManager.cntPossesionAlly, gameManager.cntPossesionEnemy);
		setShare(txAreaAlly, txAreaEnemy, gameManager.cntAreaAlly, gameManager.cntAreaEnemy);
		txPassAlly.text = gameManager.cntPassAlly.ToString();
		txPassEnemy.text = gameManager.cntPassEnemy.ToString();
		txShootAlly.text = gameManager.cntShootAlly.ToString();
		txShootEnemy.text = gameManager.cntShootEnemy.ToString();
		btnNext.gameObject.SetActive(true);
	}

	// Shares in percent; with nothing counted yet each side gets 50 %.
	private void setShare(Text txA, Text txE, float a, float e) {
		int p = a + e > 0 ? Mathf.RoundToInt(100f * a / (a + e)) : 50;
		txA.text = p + "%";
		txE.text = (100 - p) + "%";
	}

	// Hidden on tap so that a second tap cannot run the step again.
	private void next() {
		btnNext.gameObject.SetActive(false);
		if (!full) {
			gameManager.EndHalfTime();
		} else if (DB.instance.SelectedStageId % 10 == 0) {
			// A league's last stage: the table, then the league bonus.
			gameManager.gameUI.IsEndBonus = true;
			gameManager.LeagueEnd();
		} else {
			gameManager.CompleteGame();
		}
	}
}
