/*
 * Runs the title screen: on Awake it wires buttons and pop-ups, reads stamina and coins from DB,
 * and starts a fade whose animation-end callback brings in the stage menu. Update handles the
 * Escape key, refreshes stamina every few frames while it is below 5, and eases the BGM volume
 * toward fadeVol. Two tabs swap between the SelectGame and SelectTeam components on the same
 * object. ToGameScene fades to black, spends one stamina and loads a stage scene once the fade
 * animation reports its end, while coin purchases come back through BuyCoin.
 */
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;
using System;

/// <summary>
/// タイトル画面処理
/// </summary>
public class Select : MonoBehaviour {

	SelectGame selectGame;
	SelectTeam selectTeam;

	Purchaser purchaser;

	[SerializeField] GameObject black;
	[SerializeField] Animator blackAnimator;
	[SerializeField] SelectFrameEventReceiver blackEventReceiver;

	[SerializeField] AudioSource audioBgm;
	[SerializeField] AudioSource audioSe;

	[SerializeField] AudioClip audioClipChi;
	[SerializeField] AudioClip audioClipHyu;
	[SerializeField] AudioClip audioClipCoin;

	[SerializeField] Text txStamina;
	[SerializeField] Text txCoin;
	[SerializeField] Button btnAddCoin;

	[SerializeField] GameObject popAddCoin;
	[SerializeField] Button btnCoinClose;

	[SerializeField] Button btnTabGame;
	[SerializeField] Button btnTabTeam;
	[SerializeField] GameObject tabBarGame;
	[SerializeField] GameObject tabBarTeam;
	[SerializeField] GameObject gameUI;
	[SerializeField] GameObject teamUI;

	[SerializeField] GameObject popNotCoin;
	[SerializeField] Text txNotCoinNum;

	[SerializeField] GameObject popQuit;

	/// <summary>
	/// Target BGM volume that Update steps toward by 0.01 per frame; it is 1 on this screen and set
	/// to 0 when a stage is chosen, which fades the music out.
	/// </summary>
	private float fadeVol = 1.0f;
	/// <summary>
	/// Frames since the last stamina recalculation; Update recalculates once this passes 5, so that
	/// happens every seventh frame while stamina is under 5.
	/// </summary>
	int bufUpd;

	void Awake () {

		ShowXTADS();

		//タブ開始設定
		tabBarGame.SetActive(true);
		tabBarTeam.SetActive(false);
		gameUI.SetActive (true);
		teamUI.SetActive (false);

		// Both components must be on the same GameObject as this script, because later calls on
		// selectGame and selectTeam depend on them being found here.
		selectGame = this.GetComponent<SelectGame> ();
		selectTeam = this.GetComponent<SelectTeam> ();

		//スタミナの設定
		this.calculateStamina();
		txStamina.text = DB.instance.CurrentStamina.ToString() + " / 5";

		//コインの初期化
		this.SyncCoinHeader ();

		//タブリスナ登録
		btnTabGame.onClick.AddListener (toTabGame);
		btnTabTeam.onClick.AddListener (toTabTeam);

		//プラスコインボタンリスナ登録
		btnAddCoin.onClick.AddListener (showAddCoin);
		btnCoinClose.onClick.AddListener(() => popAddCoin.SetActive(false));

		//サウンド設定
		this.ToggleSoundSetting (DB.instance.IsSound);

		//ポップアップ：コイン不足：イベント登録
		popNotCoin.transform.FindChild("buy").GetComponent<Button>().onClick.AddListener(() => {
			popNotCoin.SetActive(false);
			showAddCoin(); //コイン追加ポップアップ表示
		});
		popNotCoin.transform.FindChild ("close").GetComponent<Button>().onClick.AddListener(()=>popNotCoin.SetActive(false));


		//ポップアップ：終了確認
		popQuit.transform.FindChild("yes").GetComponent<Button>().onClick.AddListener(()=>Application.Quit());
		popQuit.transform.FindChild("no").GetComponent<Button>().onClick.AddListener(()=>popQuit.SetActive(false));


		//課金
		purchaser = popAddCoin.transform.GetComponent<Purchaser>();
		// SetPurchase runs here once, before any showAddCoin call reaches ActivateButtons.
		purchaser.SetPurchase ();

		//初期化
		fadeVol = 1.0f;
		// The BGM starts silent and stopped; Update starts playback and raises the volume only
		// after three seconds of real time.
		audioBgm.volume = 0;
		audioBgm.Stop ();

		//フェードイン終了検知
		blackEventReceiver.EndOutMotion = () => {
			black.SetActive(false);

			//メニューイン
			selectGame.StageMenuIn();
		};

		//フェードイン
		black.SetActive (true);
		// Starts the fade clip at its halfway point (normalized time 0.5); the EndOutMotion
		// callback above runs when the animation event reports the end of the out motion.
		blackAnimator.Play ("fade_black", -1, 0.5f);
	}


	void Update() {
		// Escape closes the frontmost layer in this order: the add-coin pop-up, then the
		// not-enough-coin pop-up. On the stage tab it then toggles the quit pop-up unless
		// selectGame.IsBackWork returns true, and on the team tab it returns to the stage tab
		// unless selectTeam.IsBackWork returns true.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			//ESCキー処理

			if(popAddCoin.activeSelf){
				popAddCoin.SetActive(false);//コイン追加表示中
			}else if(popNotCoin.activeSelf){
				popNotCoin.SetActive(false);//コイン足りない表示中
			}
			//ステージメニュー中
			else if(tabBarGame.activeSelf){
				if(!selectGame.IsBackWork()){
					//チーム編成表示中でなければ
					popQuit.SetActive(!popQuit.activeSelf); //終了ポップアップ
				}
			}
			//チーム編成中
			else if(!selectTeam.IsBackWork()){
				//チーム編成 → メニュー表示中
				toTabGame();
			}

		}

		//スタミナ回復
		if (DB.instance.CurrentStamina < 5) {
			if (bufUpd > 5) {
				this.calculateStamina ();
			} else {
				bufUpd++;
			}
		}

		//BGMフェードアウト
		if (audioBgm.volume > fadeVol) {
			audioBgm.volume -= 0.01f;
		} 
		//BGM起動
		else if (audioBgm.volume < fadeVol && Time.realtimeSinceStartup > 3.0f) {
			if (!audioBgm.isPlaying) {
				audioBgm.Play ();
			}
			audioBgm.volume += 0.01f;
		}

		//ループバグよけ
		if (audioBgm.time > 44.2f) {
			// Wraps playback back near the start once it passes 44.2 seconds.
			audioBgm.time = 0.01f;
		}

	}


	/// <summary>
	/// タブ切替
	/// </summary>
	void toTabGame(){
		// Ignores tab presses while the delayed reserveTeamInfo call is pending, which covers the
		// 0.1 seconds after a switch to the stage tab.
		if (this.IsInvoking ())
			return;
		
		if (tabBarGame.activeSelf) {
			selectGame.IsBackWork (); // ステージ選択メニュー中
			return;
		}

		tabBarGame.SetActive(true);
		tabBarTeam.SetActive(false);
		gameUI.SetActive (true);
		teamUI.SetActive (false);

		//ちょっと重いので遅延実行
		this.Invoke ("reserveTeamInfo", 0.1f);

		PlaySE(0);
	}
	/// <summary>
	/// Called by name through Invoke in toTabGame, so renaming it breaks that call.
	/// </summary>
	void reserveTeamInfo(){
		selectTeam.FixFormation ();
	}

	void toTabTeam(){
		if (this.IsInvoking ())
			return;
		
		if (tabBarTeam.activeSelf) {
			selectTeam.IsBackWork (); // タブ中
			return;
		}

		tabBarTeam.SetActive(true);
		tabBarGame.SetActive(false);
		teamUI.SetActive (true);
		gameUI.SetActive (false);

		PlaySE(0);
	}

	/// <summary>
	/// スタミナ関連処理
	/// </summary>
	void calculateStamina(){
		//バグ対策 加速無しにゲームを開いた時用
		bufUpd = 0;

		DateTime tm = DateTime.Now;

		// Counts whole 30-minute periods since DB.instance.StartRecover; the cast truncates the
		// minutes before the integer division, so 75.9 minutes gives 75 / 30 = 2.
		int n = (int)tm.Subtract (DB.instance.StartRecover).TotalMinutes / 30;

		// Zero or negative periods add nothing.
		if (n > 0) {
			this.addStamina (n);
		}

		selectGame.updateDialogStamina ();
	}

	/// <summary>
	/// スタミナを増やす
	/// </summary>
	/// <param name="n">回復倍数(3で90分分増加)</param>
	/// <param name="buy">購入による回復ならtrue</param>
	public void addStamina(int n, bool buy=false){
		// n counts 30-minute recovery steps; DB.AddStamina applies them, and the header text is
		// then refreshed from the resulting value.
		DB.instance.AddStamina (n,buy);
		txStamina.text = DB.instance.CurrentStamina.ToString() + " / 5";
	}

	/// <summary>
	/// コイン不足ポップアップ
	/// </summary>
	/// <param name="num">不足しています表示用Text</param>
	public void showNotCoin(int num){
		PlaySE(0);

		txNotCoinNum.text = num.ToString ();
		popNotCoin.SetActive (true);
	}

	/// <summary>
	/// コイン追加ポップアップ
	/// </summary>
	void showAddCoin(){
		PlaySE(0);
		popAddCoin.SetActive (true);
		// the store starts once a run: a title screen reached again sets up its own pop-up here
		purchaser.ActivateButtons ();
	}

	/// <summary>
	/// コイン購入
	/// </summary>
	/// <param name="c">追加するコイン数</param>
	public void BuyCoin(int c){
		// Ads are turned off only on the first purchase; later purchases skip this call.
		if (DB.instance.AdDisable == false) {
			//初回購入の場合は、広告を停止する。
			DB.instance.SetAdDisable();
		}

		DB.instance.AddCoin (c);
		popAddCoin.SetActive (false);
		this.SyncCoinHeader ();

		PlaySE(2);
	}

	/// <summary>
	/// 保持コイン表示更新（HeaderBar）
	/// </summary>
	public void SyncCoinHeader(){
		txCoin.text = DB.instance.CurrentCoin.ToString();
	}

	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="ac">ちぇん  ひゅー  コイン</param>
	public void PlaySE(int ac){
		//セッティング
		if (DB.instance.IsSound == false) {
			return;
		}

		// The values 0, 1 and 2 pick the chi, hyu and coin clips, each with its own volume; any
		// other value plays nothing.
		if (ac == 0) {
			audioSe.volume = 0.4f;
			audioSe.PlayOneShot(audioClipChi);
		}else if(ac == 1){
			audioSe.volume = 0.2f;
			audioSe.PlayOneShot(audioClipHyu);
		}else if(ac == 2){
			audioSe.volume = 0.5f;
			audioSe.PlayOneShot(audioClipCoin);
		}
	}

	/// <summary>
	/// サウンド設定切り替え
	/// </summary>
	/// <param name="isSound">true = サウンドオン</param>
	public void ToggleSoundSetting(bool isSound){

		// Stores the choice in DB, then mutes or unmutes both audio sources; Awake calls this with
		// the stored DB value to apply the setting at start.
		DB.instance.ChangeSound (isSound);

		//音を切り替える
		audioBgm.mute = !isSound;
		audioSe.mute = !isSound;
	}

	/// <summary>
	/// ゲーム開始用シーン遷移
	/// Animimation Event Receiver ^^;
	/// </summary>
	/// <param name="stgNo">ステージ番号</param>
	public void ToGameScene(int stgNo){
		// With zero stamina the request is ignored, so there is no sound, fade or scene load.
		if (DB.instance.CurrentStamina == 0) {
			//スタミナが足りない
			return;
		}

		PlaySE (0);

		// Setting the target to 0 makes Update fade the BGM out during the transition.
		fadeVol = 0.0f;

		black.SetActive (true);
		// This callback is registered here but runs only when the fade animation fires
		// endInMotion; stamina is spent there, just before the scene loads.
		blackEventReceiver.EndInMotion = () =>{
			//アニメーションを停止
			blackAnimator.Stop();

			//プレイ回数を記録
			DB.instance.SubtractStamina();

			//-----
			//アセット解放（これをしないとゲーム画面のメモリを把握出来ない
			Resources.UnloadUnusedAssets();
			//-----


			//アニメーション終了後、読み込みを開始
			switch(stgNo){
			// Stage numbers 0 to 4 map to scenes gameA to gameE; any other number loads no scene.
			case 0:
				UnityEngine.SceneManagement.SceneManager.LoadScene("gameA");
				break;
			case 1:
				UnityEngine.SceneManagement.SceneManager.LoadScene("gameB");
				break;
			case 2:
				UnityEngine.SceneManagement.SceneManager.LoadScene("gameC");
				break;
			case 3:
				UnityEngine.SceneManagement.SceneManager.LoadScene("gameD");
				break;
			case 4:
				UnityEngine.SceneManagement.SceneManager.LoadScene("gameE");
				break;
			}
		};

	}

	//XTADS
	public AndroidJavaClass sjc = null;
	public AndroidJavaObject sjo = null;

	/// <summary>
	/// このタイトル画面だけ XTADS広告を処理
	/// </summary>
	public void ShowXTADS ()
	{
		// Gets the current Android activity through UnityPlayer and calls its ShowBoard method;
		// Awake runs this before anything else.
		sjc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		sjo = sjc.GetStatic<AndroidJavaObject> ("currentActivity");
		if (sjo != null)
			sjo.Call ("ShowBoard");
	}

}
