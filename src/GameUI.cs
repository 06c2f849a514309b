/*
 * Runs the in-match HUD: it turns the on-screen buttons and joystick into commands for the ally AI
 * and game manager, and shows comments, scores, results, rankings, trophies and the league bonus.
 * Kick buttons fill a power gauge while held and fire the kick on release. Escape is routed by
 * whichever panel is showing. The game manager drives the screens in order: half-time or full
 * result, then rank list, then trophy, then bonus popup, then game completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour {

	[SerializeField]
	private ButtonK			btnChipKick;
	[SerializeField]
	private ButtonK			btnKick;
	[SerializeField]
	private Button			btnSwitch;
	[SerializeField]
	private Button			btnSliding;
	[SerializeField]
	private Button			btnPause;
	[SerializeField]
	private Button			btnSkip;
	[SerializeField]
	private Button			btnResume;
	[SerializeField]
	private Button			btnRetire;
	[SerializeField]
	private UnityStandardAssets.CrossPlatformInput.Joystick	stick;
	private RectTransform	joyStickTransform;
	[SerializeField]
	private GameObject		ScoreFrame;
	[SerializeField]
	private GameObject		joyStick;
	[SerializeField]
	private GameObject		Comment;
	[SerializeField]
	private GameObject		AdditionalTime;
	[SerializeField]
	private GameObject		ResultBg;
	[SerializeField]
	private GameObject		HalfBg;
	[SerializeField]
	private GameObject		RankList;
	[SerializeField]
	private GameObject		PauseMenu;
	[SerializeField]
	private GameObject		black;
	[SerializeField]
	private GameObject		gaugeObj;
	[SerializeField]
	private Slider			sliderGauge;
	[SerializeField]
	private GameObject[]	trophies;
	[SerializeField]
	private GameObject[]	txTrophies;
	[SerializeField]
	private GameObject		particleLast;
	[SerializeField]
	private GameObject		popBonus;
	[SerializeField]
	private Button			btnPopOk;
	[SerializeField]
	private Button			btnLeagueEnd;
	[SerializeField]
	private Text			txLeagueBonusNum;

	private GameManage		gameManager;
	public AIControllerAlly	aiAlly;
	private Score			score;
	private Result			result;
	private Result			resultHalf;
	private Achievement		achieve;
	private Animator		blackAnimator;
	private SelectFrameEventReceiver	blackEventReceiver;
	private float	timeShowComment;
	public	bool	IsEndBonus;

	// Use this for initialization
	void Awake() {
		// The manager and player objects are looked up by scene name, so renaming either object
		// breaks every later call through gameManager or aiAlly.
		gameManager = GameObject.Find("MainGameManager").GetComponent<GameManage>();
		aiAlly = GameObject.Find("Players").GetComponent<AIControllerAlly>();
		joyStickTransform = joyStick.GetComponent<RectTransform>();

		score = ScoreFrame.GetComponent<Score>();
		result = ResultBg.GetComponent<Result>();
		resultHalf = HalfBg.GetComponent<Result>();
		achieve = ResultBg.GetComponent<Achievement>();
		RankList.GetComponent<RankList>().PrepareList();

		// Seeding the gauge at 0.0001 rather than 0 is what lets Update start filling it, because
		// Update only grows values above 0. The activeSelf guard keeps a second press from
		// restarting a charge already in progress.
		btnKick.PointerDown = () => {  if(gaugeObj.activeSelf) return;  gaugeObj.SetActive(true); sliderGauge.value = 0.0001f; };
		btnKick.PointerUp = () => { upKbtn(); };
		btnChipKick.PointerDown = () => {  if(gaugeObj.activeSelf) return;  gaugeObj.SetActive(true); sliderGauge.value = 0.0001f; };
		btnChipKick.PointerUp = () => { upCKbtn(); };
		btnSwitch.onClick.AddListener(switchAction);
		btnSliding.onClick.AddListener(slidingAction);
		btnPause.onClick.AddListener(PauseAction);
		btnResume.onClick.AddListener(PauseAction);
		btnRetire.onClick.AddListener(retireAction);
		btnSkip.onClick.AddListener(skipAction);
		btnPopOk.onClick.AddListener(popOkAction);
		btnLeagueEnd.onClick.AddListener(showPopBonus);
		// The expression is integer arithmetic, so it truncates before RoundToInt. A 1260-wide
		// screen gives 63000 / 630 = 100, and a 1000-wide screen gives 79, not 79.4.
		stick.MovementRange = Mathf.RoundToInt( (50*Screen.width/630) );
		TeamInfo info = DB.instance.GetTeamInfo( DB.instance.SelectedStageId );
		score.SetInfo(info);

		blackAnimator = black.GetComponent<Animator>();
		blackEventReceiver = black.GetComponent<SelectFrameEventReceiver>();
		blackEventReceiver.EndOutMotion = () => { black.SetActive(false); };
	}
	
	// Update is called once per frame
	void Update () {
		// The gauge grows 1.4 per second and stops once it reaches 0.5, about 0.36 s after the
		// press. It can overshoot 0.5 by one frame's step.
		if(sliderGauge.value > 0 && sliderGauge.value < 0.5f) {
			sliderGauge.value += Time.deltaTime*1.4f;
		}

		// Escape is ignored while the result or rank list is shown. Otherwise it ends half time,
		// skips a replay, or toggles pause, checked in that order.
		if( Input.GetKeyDown( KeyCode.Escape ) ){
			if( ResultBg.activeSelf || RankList.activeSelf ) {
				return;
			} else if( HalfBg.activeSelf ) {
				gameManager.EndHalfTime();
			} else if( btnSkip.gameObject.activeSelf ) {
				skipAction();
			} else {
				PauseAction();
			}
		}

		if(Comment.activeSelf) {
			timeShowComment += Time.deltaTime;
			// SetComment resets the timer, so a new comment gets its own full 2 seconds.
			if(timeShowComment > 2f) Comment.SetActive(false);
		}
	}

	private	void upKbtn() {
		// A release during RECEIVE retries every 0.05 s until the state changes, and the gauge
		// keeps filling meanwhile. The IsInvoking check stops repeated releases from stacking
		// retries.
		if( IsInvoking("upKbtn") ) return;

		if(aiAlly.mainPlayer.playerStatus.status == PlayerStatus.Status.RECEIVE) {
			Invoke("upKbtn", 0.05f);
			return;
		}
		// Power is the gauge value doubled, so it runs from about 0 up to about 1. A 0.2 s hold
		// gives 0.0001 + 0.28 = 0.2801, or power 0.56.
		kickAction( sliderGauge.value*2f, false );
		sliderGauge.value = 0f;
		gaugeObj.SetActive(false);
	}

	private	void upCKbtn() {
		if( IsInvoking("upCKbtn") ) return;
		if(aiAlly.mainPlayer.playerStatus.status == PlayerStatus.Status.RECEIVE) {
			Invoke("upCKbtn", 0.05f);
			return;
		}
		kickAction( sliderGauge.value*2f, true );
		sliderGauge.value = 0f;
		gaugeObj.SetActive(false);
	}

	// Call on button kick
	private	void kickAction(float kp, bool chip=false) {
		aiAlly.SearchKickAction(kp, chip);
	}

	// Call on button switch
	private void switchAction() {
		aiAlly.switchSteelDefender();
	}

	// Call on button sliding
	private void slidingAction() {
		aiAlly.Sliding();
	}

	private void PauseAction() {
		// Resuming restores only the button pair for the current side: kick and chip on offence,
		// switch and sliding on defence. The joystick is hidden by zero scale rather than
		// deactivated.
		if(gameManager.state == GameManage.State.PAUSE) {
			gameManager.EndPause();
			joyStickTransform.localScale = Vector3.one;
			btnPause.gameObject.SetActive(true);
			if(aiAlly.OnOffence) {
				btnKick.gameObject.SetActive(true);
				btnChipKick.gameObject.SetActive(true);
			} else {
				btnSwitch.gameObject.SetActive(true);
				btnSliding.gameObject.SetActive(true);
			}
			PauseMenu.SetActive(false);
		} else {
			gameManager.StartPause();
			joyStickTransform.localScale = Vector3.zero;
			btnPause.gameObject.SetActive(false);
			btnKick.gameObject.SetActive(false);
			btnChipKick.gameObject.SetActive(false);
			btnSwitch.gameObject.SetActive(false);
			btnSliding.gameObject.SetActive(false);
			PauseMenu.SetActive(true);
		}
	}

	private void skipAction() {
		gameManager.SkipReplay();
	}

	public void SetButtons(bool show) {
		if(show) {
			joyStickTransform.localScale = Vector3.one;
		} else {
			joyStickTransform.localScale = Vector3.zero;
		}
		btnPause.gameObject.SetActive(show);
		// Controll button on ball state or not
		if(aiAlly.OnOffence) {
			btnKick.gameObject.SetActive(show);
			btnChipKick.gameObject.SetActive(show);
			btnSwitch.gameObject.SetActive(false);
			btnSliding.gameObject.SetActive(false);
		} else {
			btnKick.gameObject.SetActive(false);
			btnChipKick.gameObject.SetActive(false);
			btnSwitch.gameObject.SetActive(show);
			btnSliding.gameObject.SetActive(show);
		}
	}

	public void SetSkip(bool show) {
		btnSkip.gameObject.SetActive(show);
	}

	public void SetComment(string com) {
		timeShowComment = 0f;
		Comment.gameObject.SetActive(true);
		Comment.transform.FindChild("Text").GetComponent<Text>().text = com;
	}

	public void ShowAdditionalTime(bool show) {
		AdditionalTime.SetActive(show);
	}

	public void ResetGauge() {
		sliderGauge.value = 0f;
		gaugeObj.SetActive(false);
	}

	public void AddScore(bool isa) {
		score.AddScore(isa);
		SetComment("G O A L !");
	}

	public void PlayBlack() {
		black.SetActive(true);
		blackAnimator.Play("fade_black", -1, 0);
		SetButtons(false);
		ScoreFrame.SetActive(false);
	}

	/// <summary>
	/// show = false with full = true only restores the buttons and score frame. ResultBg is not
	/// hidden here.
	/// </summary>
	public	void ShowResult(bool show, bool full = false) {
		SetButtons(!show);
		ScoreFrame.SetActive(!show);
		if(show) {
			if(full) {
				result.SetInfo(full);	
				achieve.SetInfo();
				// The stored result uses the goal difference and GetScore(true) together, so it is
				// saved each time the full result is shown.
				DB.instance.SetResultData( DB.instance.SelectedStageId, GetGoalDef(), score.GetScore(true) );
				ResultBg.SetActive(show);
			} else {
				resultHalf.SetInfo(full);
				HalfBg.GetComponent<RectTransform>().localPosition = new Vector3(0f, 100f, 0f);
				HalfBg.SetActive(show);
			}
		} else {
			if(!full) {
				HalfBg.SetActive(show);
			}
		}
	}
	public	int ShowRankList() {
		// Stage ids map to groups of ten: stages 1–10 give list 1, 11–20 give list 2, and so on.
		int l = (((DB.instance.SelectedStageId-1)/10)+1);
		RankList.GetComponent<RankList>().SetList(l, 10);
		RankList.SetActive(true);
		ResultBg.SetActive(false);
		// int.Parse throws unless GetRank returns plain digits for that entry.
		return int.Parse(RankList.GetComponent<RankList>().GetRank("FGD FC"));
	}
	public	void ShowTrophy(int r) {
		// Ranks 1 to 3 show a trophy and its text. Any other rank shows only the fourth text, and
		// the particles show for any rank below 3.
		if( r == 1 ) {
			trophies[0].SetActive(true);
			txTrophies[0].SetActive(true);
		} else if( r == 2 ) {
			trophies[1].SetActive(true);
			txTrophies[1].SetActive(true);
		} else if( r == 3 ) {
			trophies[2].SetActive(true);
			txTrophies[2].SetActive(true);
		} else {
			txTrophies[3].SetActive(true);
		}
		if( r < 3 ) {
			particleLast.SetActive(true);
		}
		btnLeagueEnd.gameObject.SetActive(true);
	}
	private	void showPopBonus() {
		if(popBonus.activeSelf) return;
		// With IsEndBonus false the popup is skipped and the game completes at once.
		if(!IsEndBonus) {
			gameManager.CompleteGame();
			return;
		}
		if(DB.instance.SelectedStageId == 10) {
			// popOkAction parses this text as the coin amount, so it must stay a plain integer.
			txLeagueBonusNum.text = "100";
		} else if(DB.instance.SelectedStageId == 20) {
			txLeagueBonusNum.text = "200";
		} else if(DB.instance.SelectedStageId == 30) {
			txLeagueBonusNum.text = "300";
		} else if(DB.instance.SelectedStageId == 40) {
			txLeagueBonusNum.text = "400";
		} else if(DB.instance.SelectedStageId == 50) {
			txLeagueBonusNum.text = "500";
		} else {
			txLeagueBonusNum.text = "100";
		}
		popBonus.SetActive(true);
	}
	public	void popOkAction() {
		Debug.Log("popOkAction");
		// The bonus is paid and the game is completed in one step, and the button stays wired, so
		// each press here credits the coins again.
		gameManager.gameSound.put("clipCoin");
		DB.instance.AddCoin( int.Parse(txLeagueBonusNum.text) );
		gameManager.CompleteGame();
	}

	public	void FadeEnd( System.Action endAction ) {
		black.SetActive(true);
		blackAnimator.Play("fade_black", -1, 0);
		// This replaces any earlier EndInMotion handler. Setting speed to 0 freezes the fade on
		// the black frame while endAction runs.
		blackEventReceiver.EndInMotion = () => { blackAnimator.speed = 0f; endAction(); };
	}
	public	int GetGoalDef(bool isStarNum=false) {
		// With isStarNum, the difference plus one is clamped to 0–3. A 2–1 result gives 2 stars,
		// 5–0 gives 3, and 0–3 gives 0.
		int n = score.GetScore(true) - score.GetScore(false);
		if(isStarNum) {
			n += 1;
			if(n > 3) n = 3;
			else if(n < 0) n = 0;
		}
		return n;
	}
	public	bool IsWideRatio() {
		float ra = Screen.width / (float)Screen.height;
		Debug.Log(Screen.width + " / " + Screen.height + " = " + ra);
		// 16:9 (1.78) counts as wide, and 16:10 (1.6) does not.
		if(ra > 1.7f) {
			return true;
		} else {
			return false;
		}
	}

	private void retireAction() {
		// Normal time scale is restored before the game completes from the pause menu.
		Time.timeScale = 1;
		gameManager.CompleteGame();
	}
}
