/*
 * Shows and applies the match reward. A star count comes from the difference between the two
 * GetScore results, and the stored coin reward is cut by 5, 10 or 15 for 2, 1 or 0 stars. Any
 * other star value keeps the full amount. The coins are added, the five starting members' faces
 * and levels are filled in, and half a second later each level display animates the same
 * experience gain.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement : MonoBehaviour {

	[SerializeField] private Star star;
	[SerializeField] private Score score;
	[SerializeField] private Text addCoinTx;
	[SerializeField] private Text addExpTx;

	private float addExp;
	[SerializeField] private LvExp[] lvExps = new LvExp[5];
	[SerializeField] private Image[]imgFaces = new Image[5];

	void Update () {
	}

	public void SetInfo () {

		//Star処理-
		int s = star.SetStar ( score.GetScore(true) - score.GetScore(false) );
		//Coin-達成度で一部欠ける
		var coin = DB.instance.GetAchieveNum ("coin");

		addExp = DB.instance.GetAchieveNum ("exp");

		if (s == 2) {
			//一部欠け
			coin -= 5;
		} else if (s == 1) {
			coin -= 10;
		} else if (s == 0) {
			coin -= 15;
		}

		DB.instance.AddCoin (coin);

		addCoinTx.text = "COIN    +" + coin;
		addExpTx.text = "EXP     +" + addExp;

		//Level-各選手に設ける
		for (int i = 0; i < 5; i++) {
			imgFaces [i].sprite = Resources.Load<Sprite>("texture/magnets/pr" + DB.instance.StartMembers[i]);
			lvExps [i].setPlayerNumber (DB.instance.StartMembers[i]);
			lvExps [i].setInfo ();
		}


		// Invoke looks up startExpMotion by its name string, so renaming that method would
		// silently stop the experience animation.
		Invoke ("startExpMotion", 0.5f);
	}

	private void startExpMotion()
	{
		for(int i=0;i<5;i++)
			lvExps [i].setAddExp (addExp, null, null);
	}
}
