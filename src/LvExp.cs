/*
 * Shows one player's level and EXP bar from the DB and animates adding experience frame by frame.
 * It fires a level-up effect and callbacks along the way. setPlayerNumber must run before setInfo
 * or Update so that masta holds that player's next-level threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvExp : MonoBehaviour {
	[SerializeField]
	private Text			txLv;
	[SerializeField]
	private Text			txExp;
	[SerializeField]
	private Transform		barExp;
	[SerializeField]
	private Button			btnAddExp;
	[SerializeField]
	private GameObject		eff;
	[SerializeField]
	private Animator		effAnimator;
	[SerializeField]
	private SelectFrameEventReceiver	effEventReceiver;

	private	int	PlayerNumber;
	private	int	addPlayerNumber;
	private PlayerMaster	masta;
	private float	currentAddExp;
	private float	lastAddExp;
	private bool	isLvUp;
	private	System.Action endAction;
	private	System.Action upAction;

	public void init() {
		masta = DB.instance.GetPlayerMasterInfo(PlayerNumber);
	}

	/// <summary>
	/// Spreads the added exp over about one second. 120 exp at 60 fps adds 2 per frame. endAction
	/// runs once, on the frame the remainder reaches 0, and no more than the given exp is added.
	/// </summary>
	private void Update() {
		if(lastAddExp > 0) {
		    float step = Mathf.Min(currentAddExp*Time.deltaTime, lastAddExp);
		    // Exp goes to addPlayerNumber, fixed in setAddExp, while the display follows
		    // PlayerNumber.
		    isLvUp = DB.instance.AddExp(addPlayerNumber, step);
			if(isLvUp) {
				// The master info is fetched again so nextExp, and with it the bar, reflects the
				// new level.
				masta = DB.instance.GetPlayerMasterInfo(PlayerNumber);
				if(upAction != null)  upAction();
				if(eff != null) {
					eff.SetActive(true);
					effAnimator.Play("lvUp", -1, 0.001f);
					effEventReceiver.EndMotion = () => { eff.SetActive(false); };
				}
			} 
		    lastAddExp -= step;
		    setInfo();
		    if(lastAddExp <= 0 && endAction != null) endAction();
		}
	}
	
	public	void setPlayerNumber(int p) {
		PlayerNumber = p;
		masta = DB.instance.GetPlayerMasterInfo(p);
	}

	public	void setAddExp(float exp, System.Action endact, System.Action upact) {
		// Rate and remainder start equal, so the whole amount is paid out at that amount per
		// second.
		currentAddExp = lastAddExp = exp;
		addPlayerNumber = PlayerNumber;
		endAction = endact;
		upAction = upact;
	}

	public void setInfo() {
		txLv.text = DB.instance.LVs[PlayerNumber].ToString();
		// Level 50 is detected by its display text and treated as the cap, with a full bar and the
		// add button hidden.
		if(txLv.text == "50") {
			txExp.text = "EXP  MAX";
			barExp.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			if(btnAddExp != null) {
				btnAddExp.gameObject.SetActive(false);
			}
		} else {
			txExp.text = "EXP " + Mathf.RoundToInt( DB.instance.EXPs[PlayerNumber] ).ToString() + " / " + Mathf.RoundToInt( masta.nextExp ).ToString();
			// The bar width is the EXP fraction of the next level, so 30 out of 120 gives 0.25.
			barExp.localScale = new Vector3( DB.instance.EXPs[PlayerNumber]/masta.nextExp, 1.0f, 1.0f );
		}
	}
}
