/*
 * Runs the team selection screen: a scrolling row of player buttons, a stats panel that slides to
 * the chosen player, and five draggable magnets that hold the starting members. Picking a player
 * calls setParam and setParamBtn, which update the panel and set cursorPlayerNum. setPlayer then
 * enters a placement mode, and touchMagnet assigns cursorPlayerNum to a slot. Unlocking and
 * experience purchases spend coins through the shared DB instance. Update eases the panel and
 * background toward their targets each frame and counts the team total up toward its new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectTeam : MonoBehaviour {

	Select selectMain;

	[SerializeField]
	private Image imgMainEmblem;
	[SerializeField]
	private Text txTotalEval;
	[SerializeField]
	private Button btnColor;
	[SerializeField]
	private GameObject[] goBtnColors;

	[SerializeField]
	private Button btnSound;
	[SerializeField]
	private Button btnSoundNo;

	[SerializeField]
	private GameObject backBlack;
	[SerializeField]
	private Button[] btnMagnets;
	[SerializeField]
	private MagnetDragger[] magnetDraggers;
	[SerializeField]
	private Image[] imgMagnets;
	[SerializeField]
	private Animator[] magAnimators;
	[SerializeField]
	private SelectFrameEventReceiver[] magEventReceivers;
	/// <summary>
	/// Round magnet sprites, indexed by player number; Awake fills one per player button, so
	/// btnPlayers must have no more than 14 entries.
	/// </summary>
	private Sprite[] spriteRoundPlayers = new Sprite[14];

	[SerializeField]
	private Transform bgMain;
	/// <summary>
	/// For each player, the background x range that keeps that player in view is Lefts[n] to
	/// Rights[n], inclusive; Update moves bgMain into this range.
	/// </summary>
	private float[] bgPosPlayerRights = new float[14] {
		1200f,
		1200f,
		1200f,
		1200f,
		1150f,
		880f,
		600f,
		330f,
		40f,
		-210f,
		-490f,
		-710f,
		-910f,
		-1150f
	};
	private float[] bgPosPlayerLefts = new float[14] {
		1150f,
		950f,
		730f,
		470f,
		190f,
		-30f,
		-320f,
		-570f,
		-800f,
		-1100f,
		-1200f,
		-1200f,
		-1200f,
		-1200f
	};

	[SerializeField]
	private Button[] btnPlayers;
	[SerializeField]
	private Image[] imgPlayers;
	[SerializeField]
	private GameObject[] locks;

	[SerializeField]
	private GameObject param;
	[SerializeField]
	private Text txEval;
	[SerializeField]
	private Text txShoot;
	[SerializeField]
	private Transform barShoot;
	[SerializeField]
	private Text txPhysical;
	[SerializeField]
	private Transform barPhysical;
	[SerializeField]
	private Text txSpeed;
	[SerializeField]
	private Transform barSpeed;

	[SerializeField]
	private Button btnUnlock;
	[SerializeField]
	private Text txUnlockCost;

	[SerializeField]
	private Button btnSet;

	[SerializeField]
	private LvExp lvExp;
	[SerializeField]
	private Button btnAddExp;

	[SerializeField]
	private GameObject popExpAdd;
	[SerializeField]
	private Button btnExpA;
	[SerializeField]
	private Button btnExpB;
	[SerializeField]
	private Button btnExpC;
	[SerializeField]
	private Button btnExpD;
	[SerializeField]
	private Button btnExpClose;

	[SerializeField]
	private GameObject popUnlock;
	[SerializeField]
	private Text txPopUnlockCost;
	[SerializeField]
	private Button btnUnlockOk;
	[SerializeField]
	private Button btnUnlockCancel;

	/// <summary>
	/// Target local position of the stats panel; Update closes half of the remaining gap each
	/// frame.
	/// </summary>
	Vector3 posParamNext;
	int cursorPlayerNum;

	/// <summary>
	/// The three fields drive the total count-up: the full change, the final value, and how much of
	/// the change has yet to be shown.
	/// </summary>
	float currentAddEvalTotal;
	float currentEvalTotal;
	float lastAddEvalTotal;

	bool isBgAutoMove;
	/// <summary>
	/// Set once a magnet gets a new member, so FixFormation saves even if no magnet was dragged.
	/// </summary>
	bool isChangeMember;


	void Awake() {
		selectMain = GetComponent<Select>();

		imgMainEmblem.sprite = Resources.Load<Sprite>("texture/emblem/emblem_0_" + DB.instance.CurrentColor);

		posParamNext = param.transform.localPosition;

		for (int i=0; i < btnPlayers.Length; i++) {
			if (DB.instance.IsLocks[i] == 1) locks[i].SetActive(true);

			// Each closure gets its own copy of the index, because all iterations share the
			// for-loop variable.
			int i_preserve = i;
			btnPlayers[i].onClick.AddListener(() => { touchPlayer(i_preserve); });

			spriteRoundPlayers[i] = Resources.Load<Sprite>("texture/magnets/pr" + i);
		}

		// This loop must run after the player loop, because setMagnetPosition reads the sprites
		// loaded there.
		for (int i=0; i < btnMagnets.Length; i++) {
			int i_preserve = i;
			btnMagnets[i].onClick.AddListener(() => { touchMagnet(i_preserve); });
			setMagnetPosition(i);
		}

		btnUnlock.onClick.AddListener(delegate {showUnlock();});
		btnUnlockCancel.onClick.AddListener(delegate {popUnlock.SetActive(false);});
		btnUnlockOk.onClick.AddListener(delegate {exeUnlock();});

		btnSet.onClick.AddListener(delegate {setPlayer();});

		btnAddExp.onClick.AddListener(delegate {showAddExp();});
		btnExpClose.onClick.AddListener(delegate {popExpAdd.SetActive(false);});
		btnExpA.onClick.AddListener(delegate {exeAddExp(25);});
		btnExpB.onClick.AddListener(delegate {exeAddExp(100);});
		btnExpC.onClick.AddListener(delegate {exeAddExp(250);});
		btnExpD.onClick.AddListener(delegate {exeAddExp(1000);});

		// The true argument shows the stored colour without saving it or playing a sound.
		changeTeamColor(true);
		btnColor.onClick.AddListener(delegate {changeTeamColor();});

		ToggleSoundButton(DB.instance.IsSound);
		
		// btnSound is only visible while sound is on, so tapping it turns sound off and shows
		// btnSoundNo.
		btnSound.onClick.AddListener(delegate {
			selectMain.ToggleSoundSetting(false);
			selectMain.PlaySE(0);
			ToggleSoundButton(false);
		});
		btnSoundNo.onClick.AddListener(delegate {
			selectMain.ToggleSoundSetting(true);
			selectMain.PlaySE(0);
			ToggleSoundButton(true);
		});

		setTotalEval();

		touchPlayer(0);
	}

	/// <summary>
	/// Both eases use a factor of 0.5, so each frame halves the gap to the target.
	/// </summary>
	void Update() {
		if (param.transform.localPosition != posParamNext) 
			param.transform.localPosition = Vector3.Lerp(param.transform.localPosition, posParamNext, 0.5f);

		if (isBgAutoMove) {
			if (bgMain.localPosition.x <= bgPosPlayerRights[cursorPlayerNum] && bgMain.localPosition.x >= bgPosPlayerLefts[cursorPlayerNum]) isBgAutoMove = false;
			if (bgPosPlayerRights[cursorPlayerNum] < bgMain.localPosition.x) bgMain.localPosition = Vector3.Lerp(bgMain.localPosition, new Vector3(bgPosPlayerRights[cursorPlayerNum], 0f, 0f), 0.5f);
			if (bgPosPlayerLefts[cursorPlayerNum] > bgMain.localPosition.x) bgMain.localPosition = Vector3.Lerp(bgMain.localPosition, new Vector3(bgPosPlayerLefts[cursorPlayerNum], 0f, 0f), 0.5f);
		}

		// Count-up example: the total goes from 900 to 960, so the change is 60 and the remainder
		// drops by 2 each frame, showing 902, 904 and so on; after about 30 frames it falls inside
		// (-1, 1) and the exact value is written.
		if (lastAddEvalTotal != 0f) {
			lastAddEvalTotal -= currentAddEvalTotal / 30f;
			txTotalEval.text = Mathf.RoundToInt(currentEvalTotal - lastAddEvalTotal).ToString();

			if (lastAddEvalTotal < 1 && lastAddEvalTotal > -1) {
				lastAddEvalTotal = 0f;
				setTotalEval();
			}
		}
	}

	void touchPlayer(int num) {
		// The panel lines up 80 units left of the tapped button and keeps its own y and z.
		posParamNext = new Vector3(btnPlayers[num].gameObject.transform.localPosition.x - 80f, param.transform.localPosition.y, param.transform.localPosition.z);

		setParam(num);
		setParamBtn(num);


		isBgAutoMove = true;

		bool isBgMove;
		// setParam has already set cursorPlayerNum, so this checks the new player's range.
		if (bgMain.localPosition.x <= bgPosPlayerRights[cursorPlayerNum] && bgMain.localPosition.x >= bgPosPlayerLefts[cursorPlayerNum]) isBgMove = false;
		else isBgMove = true;

		// Sound 1 plays when the background must scroll, and sound 0 when only the panel moves
		// more than 1 unit; reselecting the current player is silent.
		if (isBgMove) 
			selectMain.PlaySE(1);
		else if (Vector3.Distance(param.transform.localPosition, posParamNext) > 1)
			selectMain.PlaySE(0);
	}

	void touchMagnet(int mNum) {
		// backBlack being active means setPlayer started placement mode; otherwise a tap on a
		// magnet just selects the player shown on it.
		if (backBlack.activeSelf) {
			if (imgMagnets[mNum].color == Color.gray) return;

			// The player number is captured now, because the sprite changes only when the Slide
			// animation fires Impact, and the cursor may move before then.
			int placed = cursorPlayerNum;
			magEventReceivers[mNum].Impact = () => {
				imgMagnets[mNum].sprite = spriteRoundPlayers[placed];
			};

			DB.instance.StartMembers[mNum] = cursorPlayerNum;
			isChangeMember = true;

			foreach (Image img in imgMagnets) img.color = Color.white;
			// The chosen player now sits on a magnet, so the set button is hidden, as setParamBtn
			// would do.
			btnSet.gameObject.SetActive(false);
			backBlack.SetActive(false);
			foreach (MagnetDragger mag in magnetDraggers) mag.SetDraggable(true);
			magAnimators[mNum].Play("Slide");
			

			setTotalEval(true);

			selectMain.PlaySE(0);
		}
		else {
			touchPlayer(DB.instance.StartMembers[mNum]);
		}

	}

	void setPlayer() {
		selectMain.PlaySE(0);

		// Placement mode starts: the dark backdrop appears and dragging is paused until
		// touchMagnet places the player.
		backBlack.SetActive(true);

		foreach (MagnetDragger mag in magnetDraggers) mag.SetDraggable(false);

		// Gray slots refuse the player: players 4 and 9 may only go to slot 4, and every other
		// player only to slots 0 to 3.
		if (cursorPlayerNum != 4 && cursorPlayerNum != 9)
			imgMagnets[4].color = Color.gray;
		else {
			imgMagnets[0].color = Color.gray;
			imgMagnets[1].color = Color.gray;
			imgMagnets[2].color = Color.gray;
			imgMagnets[3].color = Color.gray;
		}
	}

	/// <summary>
	/// Sums shoot, physical and speed over all starting members. When anm is true, the text is left
	/// for Update to animate, starting from the old total. currentEvalTotal is always set to the
	/// new total.
	/// </summary>
	void setTotalEval(bool anm=false) {
		float evalTotal = 0f;

		foreach (int p in DB.instance.StartMembers) {
			PlayerMaster master = DB.instance.GetPlayerMasterInfo(p);
			evalTotal += master.shoot + master.physical + master.speed;
		}

		if (anm) {
			currentAddEvalTotal = lastAddEvalTotal = evalTotal - currentEvalTotal;
		}
		else {
			txTotalEval.text = Mathf.RoundToInt(evalTotal).ToString();
		}

		currentEvalTotal = evalTotal;
	}

	void setParam(int p) {
		PlayerMaster pm = DB.instance.GetPlayerMasterInfo(p);

		int s = Mathf.RoundToInt(pm.shoot);
		int pp = Mathf.RoundToInt(pm.physical);
		int sp = Mathf.RoundToInt(pm.speed);

		// Players 4 and 9 show the same three stats under other labels.
		if (p != 4 && p != 9) {
			txShoot.text = "SHOOT  " + s;
			txPhysical.text = "PHYSICAL  " + pp;
			txSpeed.text = "SPEED  " + sp;
		}
		else {
			txShoot.text = "KICK  " + s;
			txPhysical.text = "CATCH  " + pp;
			txSpeed.text = "AGILITY  " + sp;
		}

		barShoot.localScale = new Vector3(pm.shoot / 100, 1f, 1f);
		barPhysical.localScale = new Vector3(pm.physical / 100, 1f, 1f);
		barSpeed.localScale = new Vector3(pm.speed / 100, 1f, 1f);

		int eval = s + pp + sp;
		// Adds one leading zero below 1000: for example, 245 shows as "0245" and 85 as "085".
		if (eval < 1000) txEval.text = "0" + eval;
		else txEval.text = eval.ToString();

		lvExp.setPlayerNumber(p);
		lvExp.setInfo();

		// The cursor is set last, and touchPlayer relies on it right after this call.
		cursorPlayerNum = p;
	}

	void setParamBtn(int p) {
		if (DB.instance.IsLocks[p] == 1) {
			btnAddExp.gameObject.SetActive(false);
			btnSet.gameObject.SetActive(false);
			btnUnlock.gameObject.SetActive(true);
			// The popup cost text also stores the cost: showUnlock and exeUnlock parse it back
			// from here.
			txPopUnlockCost.text = txUnlockCost.text = DB.instance.UnlockCosts[p].ToString();
		}
		else {
			if (DB.instance.LVs[p] < 50) btnAddExp.gameObject.SetActive(true);
			btnUnlock.gameObject.SetActive(false);
			btnSet.gameObject.SetActive(true);
			for (int i=0; i < imgMagnets.Length; i++) {
				// Sprites are compared by reference: if the player's round sprite is on any
				// magnet, the player is already a starter and cannot be set again.
				if (spriteRoundPlayers[p] == imgMagnets[i].sprite) {
					btnSet.gameObject.SetActive(false);
					break;
				}
			}
		}
	}

	void showUnlock() {
		selectMain.PlaySE(0);

		int cost = int.Parse(txPopUnlockCost.text);
		if (DB.instance.CurrentCoin >= cost)
			popUnlock.SetActive(true);
		else
			selectMain.showNotCoin(cost);
	}

	void exeUnlock() {
		selectMain.PlaySE(2);

		DB.instance.UnlockPlayer(cursorPlayerNum, int.Parse(txPopUnlockCost.text));

		popUnlock.SetActive(false);
		btnUnlock.gameObject.SetActive(false);
		btnSet.gameObject.SetActive(true);
		btnAddExp.gameObject.SetActive(true);

		// The lock object is captured so the right one hides when the unlock animation fires
		// EndMotion, even if the cursor has moved.
		GameObject unlocked = locks[cursorPlayerNum];
		locks[cursorPlayerNum].GetComponent<SelectFrameEventReceiver>().EndMotion = () => {
			unlocked.SetActive(false);
		};
		locks[cursorPlayerNum].GetComponent<Animator>().Play("unlock");

		selectMain.SyncCoinHeader();
	}

	void showAddExp() {
		selectMain.PlaySE(0);
		int c = DB.instance.CurrentCoin;
		// An option is enabled only if the coins cover its price; these prices match the costs
		// passed to exeAddExp in Awake.
		btnExpA.interactable = c >= 25;
		btnExpB.interactable = c >= 100;
		btnExpC.interactable = c >= 250;
		btnExpD.interactable = c >= 1000;
		popExpAdd.SetActive(true);
	}

	void exeAddExp(int cost) {
		selectMain.PlaySE(2);

		int p = cursorPlayerNum;
		// Each coin gives 80 experience, so 25 coins give 2000. The first callback saves the
		// captured player, and the second refreshes the panel for whoever is selected when it
		// runs.
		lvExp.setAddExp(cost * 80f, () => {
			setTotalEval();
			DB.instance.writeLvExp(p);
		}, () => {
			setParam(cursorPlayerNum);
		});

		popExpAdd.SetActive(false);

		DB.instance.AddCoin(-cost);
		selectMain.SyncCoinHeader();
	}

	public void FixFormation() {
		bool isMovedMag = false;
		for (int i=0; i < 5; i++) { 
			if (magnetDraggers[i].IsMoved()) isMovedMag = true;
		}
		// Nothing is saved unless a magnet was dragged or a member changed.
		if (!isMovedMag && !isChangeMember) return;

		// Turns normalized magnet positions (x, y) into field positions (y*10-10, 0, -x*10); for
		// example, (0.5, 0.3) becomes (-7, 0, -5). setMagnetPosition applies the inverse.
		Vector3[] vecInitFormation = new Vector3[5] {
			new Vector3(magnetDraggers[0].GetNormalizePosition().y * 10 - 10, 0, magnetDraggers[0].GetNormalizePosition().x * -10),
			new Vector3(magnetDraggers[1].GetNormalizePosition().y * 10 - 10, 0, magnetDraggers[1].GetNormalizePosition().x * -10),
			new Vector3(magnetDraggers[2].GetNormalizePosition().y * 10 - 10, 0, magnetDraggers[2].GetNormalizePosition().x * -10),
			new Vector3(magnetDraggers[3].GetNormalizePosition().y * 10 - 10, 0, magnetDraggers[3].GetNormalizePosition().x * -10),
			new Vector3(magnetDraggers[4].GetNormalizePosition().y * 10 - 10, 0, magnetDraggers[4].GetNormalizePosition().x * -10)
		};
		DB.instance.SetFormation(vecInitFormation);
	}

	void setMagnetPosition(int m) {
		Vector3 p = DB.instance.GetInitPosition(0, m);
		// The inverse of FixFormation's mapping: (-7, 0, -5) gives back (0.5, 0.3).
		Vector3 n = new Vector3(p.z / -10, (p.x + 10) / 10, 0);
		magnetDraggers[m].SetNormalizePosition(n);

		imgMagnets[m].sprite = spriteRoundPlayers[DB.instance.StartMembers[m]];
	}

	void changeTeamColor(bool fromAwake=false) {
		if (!fromAwake) selectMain.PlaySE(0);
		int value = DB.instance.CurrentColor + 1;
		if (fromAwake) {
			value = DB.instance.CurrentColor;
		}
		else {
			// Colours cycle through 0 to 4, so after 4 comes 0.
			if (value >= 5) value = 0;
			DB.instance.ChangeColor(value);
		}

		// Hides the previous colour's button, which is slot 4 when the value wraps to 0.
		if (value > 0) goBtnColors[value-1].SetActive(false);
		else goBtnColors[4].SetActive(false);

		goBtnColors[value].SetActive(true);

		imgMainEmblem.sprite = Resources.Load<Sprite>("texture/emblem/emblem_0_" + DB.instance.CurrentColor);

		for (int i=0; i < imgPlayers.Length; i++) {
			// Players 4 and 9 keep the same image whatever the team colour.
			if (i == 4 || i == 9) continue;

			imgPlayers[i].sprite = Resources.Load<Sprite>("texture/players/p" + i + "_" +  DB.instance.CurrentColor);
		}

		// Frees the sprites that the new colour's images replaced.
		Resources.UnloadUnusedAssets();
	}

	public void ToggleSoundButton(bool isSound) {
		btnSound.gameObject.SetActive(isSound);
		btnSoundNo.gameObject.SetActive(!isSound);
	}

	/// <summary>
	/// Handles a back press in this order: close the experience popup, close the unlock popup, go
	/// back to player 0. Returns false only when none of these applies.
	/// </summary>
	public bool IsBackWork() {
		if (popExpAdd.activeSelf) {
			popExpAdd.SetActive(false);
			return true;
		}
		else if (popUnlock.activeSelf) {
			popUnlock.SetActive(false);
			return true;
		}
		else {
			if (cursorPlayerNum != 0) {
				touchPlayer(0);
				return true;
			}

			return false;
		}
	}
}
