/*
 * Runs one match as a state machine. Start sets up both teams and schedules the kickoff. After
 * that, the timer, goal triggers and line-out handlers move the state through kickoff, open play,
 * set pieces, goal replays, half time and full time. Most transitions are chained with Invoke
 * delays, so each delayed step first checks the current state before acting. A goal that arrives
 * mid-sequence therefore cancels a pending corner or goal kick. Update adds to the possession and
 * territory counters on every frame of open play.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManage : MonoBehaviour
{

	/// <summary>
	/// Match phases. PREPARATION is the in-between state while a delayed Invoke sets up the next
	/// restart, and the line-out handlers act only in ONGAME.
	/// </summary>
	public enum State{PREPARATION,ONGAME,THROWIN,CORNER,GOAL,REPLAY,PAUSE,END,CENTERING,READY,KICKOFF}
	public State state = State.PREPARATION;
	/// <summary>
	/// Saved by StartPause and restored by EndPause.
	/// </summary>
	private State preState;
	public Replay replay;
	public TimeManager timer;
	public GameUI gameUI;
	public GameSound gameSound;
	public	AIControllerAlly aiAlly;
	public AIControllerEnemy		aiEnemy;
	public Ball		ball;
	public CameraController cameraController;
	public Admob admob;

	/// <summary>
	/// Restart spot written by OutLineSide or OutLineCorner and read later by the delayed throwin
	/// or cornerKick.
	/// </summary>
	Vector3 restartPosition;
	private Vector3 cornerPoint = new Vector3(20.9f,0.15f,-11.6f);
	/// <summary>
	/// Per-axis sign pattern multiplied into cornerPoint to pick one of four corners. The y factor
	/// is 0, so the restart height becomes 0; for example, FrontUp gives (20.9, 0, 11.6).
	/// </summary>
	private Dictionary<string,Vector3> cornerPointMultiply = new Dictionary<string,Vector3>(){
		{"FrontUnder",new Vector3(1,0,1)},
		{"FrontUp",new Vector3(1,0,-1)},
		{"BackUnder",new Vector3(-1,0,1)},
		{"BackUp",new Vector3(-1,0,-1)},
	};
	private Vector3 currentMultiply;
	public GameObject goalF;
	public GameObject goalB;
	public bool IsSecondHalf = false;

	public Vector3	ReceivePoint = new Vector3(0,0,0);
	public bool OnPointReceive = false;
	public bool OnWait = false;
	public bool IsBallFree = false;

	/// <summary>
	/// Seconds since the last successful Steel, grown in Update until it reaches 1. Start sets it
	/// to 1 so that the first steal is allowed.
	/// </summary>
	private float stlBuf;

	/// <summary>
	/// EndReplay reads this so that the team that conceded takes the next kickoff.
	/// </summary>
	private bool isLastGoalAlly = true;

	/// <summary>
	/// Goal difference from the ally side: +1 per ally goal, -1 per enemy goal.
	/// </summary>
	public int currentGd = 0;

	public Cloth goalFcloth;
	public Cloth goalBcloth;
	
	/// <summary>
	/// Frame counts, not seconds: each is incremented once per Update during open play, so the
	/// totals depend on frame rate.
	/// </summary>
	public float cntPossesionAlly = 0;
	public float cntPossesionEnemy = 0;
	public float cntAreaAlly = 0;
	public float cntAreaEnemy = 0;
	
	

	public float cntPassAlly = 0;
	public float cntPassEnemy = 0;
	
	public float cntShootAlly = 0;
	public float cntShootEnemy = 0;

	public AndroidJavaClass adJavaClass;
	public AndroidJavaObject adJavaObject;

	/// <summary>
	/// References are fetched in Awake so they are set before Start and any later handler uses
	/// them; each net is found by a child path under its goal.
	/// </summary>
	void Awake(){


	ShowAdmobToAn();
		goalFcloth = goalF.transform.FindChild("goal5/net").GetComponent<Cloth>();
		goalBcloth = goalB.transform.FindChild("goal5/net").GetComponent<Cloth>();
		gameUI = GetComponent<GameUI>();
		gameSound = GetComponent<GameSound>();
		replay = GetComponent<Replay>();
	}
	
	// Use this for initialization
	void Start()
	{
		
		aiAlly.SetTeamInfo(0);
		aiEnemy.SetTeamInfo(DB.instance.SelectedStageId);
		
		// Each of the first four players on one side records its physical gap against each of the
		// four on the other, in both directions. Player 4 is left out of this loop.
		for( int i = 0; i < 4; i++ )
		{
			for( int j = 0; j < 4; j++ )
			{
				aiAlly.GetPlayerById(i).SetPhysicalGap(j,aiEnemy.GetPlayerById(j).physical);
				aiEnemy.GetPlayerById(j).SetPhysicalGap(i,aiAlly.GetPlayerById(i).physical);
			}
		}
		aiAlly.aicStart();
		aiEnemy.aicStart();
		// The kickoff is delayed by one second, after both AIs have started.
		Invoke("gameStart",1);
		cameraController.SetOnOffence(1,IsSecondHalf);
		stlBuf = 1;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Counting happens only in open play, and not while either side's player 4 holds the ball
		// in hand.
		if( state == State.ONGAME && !aiAlly.GetPlayerById(4).handingBall && !aiEnemy.GetPlayerById(4).handingBall )
		{
			if( aiAlly.OnOffence )
			{
				cntPossesionAlly++;
			}
			else
			{
				cntPossesionEnemy++;
			}
			
			// Ends switch at half time, so the ally half is x>0 in the first half and x<0 in the
			// second. A ball at exactly x=0 counts for the enemy in both halves.
			if( !IsSecondHalf )
			{
				if( ball.transform.position.x > 0 )
				{
					cntAreaAlly++;
				}
				else
				{
					cntAreaEnemy++;
				}
			}
			else
			{
				if( ball.transform.position.x < 0 )
				{
					cntAreaAlly++;
				}
				else
				{
					cntAreaEnemy++;
				}
			}
			
		}


		// Once the timer is in added time, EndTime is retried every frame of play, because it
		// declines while a free ball moves faster than 5.
		if( state == State.ONGAME && timer.OnAdditionalTime )
		{
			EndTime();
		}

		if( stlBuf < 1 )
			stlBuf += Time.deltaTime;
	}

	/// <summary>
	/// The whistle is held off while a free ball is fast or a goal is being processed. In the first
	/// half the fade comes at 1.5 s and halfTime at 2 s; in the second half the fade comes at 2.5 s
	/// and fullTime at 3 s.
	/// </summary>
	void EndTime()
	{
		if( IsBallFree && ball.GetVelocityMagnitude() > 5 )
		{
			Debug.Log("BUZZAR");
			return;
		}
		if( state == State.GOAL )
		{
			Debug.Log("BITER");
			return;
		}
		// Leaving ONGAME here stops Update from calling EndTime again.
		state = State.PREPARATION;
		aiAlly.SetDefault();
		aiEnemy.SetDefault();

		Debug.Log("ENDTIMEEEEEEEE");
		
		if( !IsSecondHalf )
		{
			gameUI.SetComment("HALF TIME");
			gameSound.put("clipHalf");
			Invoke("playBlack",1.5f);
			Invoke("halfTime",2);
		}
		else
		{
			gameUI.SetComment("FULL TIME");
			gameSound.put("clipFull");
			Invoke("playBlack",2.5f);
			Invoke("fullTime",3);
		}
		
	}

	void playBlack()
	{
		gameUI.PlayBlack();
	}

	/// <summary>
	/// IsSecondHalf is set here, so the goal mapping, territory counting and camera sides all flip
	/// from this point. Play resumes only when EndHalfTime is called.
	/// </summary>
	void halfTime()
	{
		replay.StopRecord();
		aiAlly.SetPlayers(false);
		aiEnemy.SetPlayers(false);
		cameraController.SetHalfTimePosition(true);
		gameUI.ShowResult(true);
		IsSecondHalf = true;

		gameSound.ChangeVolumeBgm(0.3f);
		ball.Stop(Vector3.zero);
	}

	/// <summary>
	/// The second half starts with the enemy on offence and the two teams re-sided by ReCort with
	/// opposite signs. It then goes through the same setKickOff path as the first half.
	/// </summary>
	public void EndHalfTime()
	{
		aiAlly.SetPlayers(true);
		aiEnemy.SetPlayers(true);
		cameraController.SetOnOffence(-1,IsSecondHalf);
		cameraController.SetHalfTimePosition(false);
		gameUI.ShowResult(false);
		aiAlly.OnOffence = false;
		aiEnemy.OnOffence = true;
		aiAlly.ReCort(-1);
		aiEnemy.ReCort(1);
		gameSound.RestartBgm();
		setKickOff();
	}

	void fullTime()
	{
		replay.StopRecord();
		aiEnemy.SetPlayers(false);
		// END blocks Goal and the line-out handlers, since they require ONGAME or PREPARATION.
		state = State.END;
		cameraController.SetResultPosition();
		gameUI.ShowResult(true,true);
		aiAlly.SetEndPosition(gameUI.GetGoalDef(false));

		ball.Stop(Vector3.zero);
		Invoke("playResultBgm",0.5f);
	}

	void playResultBgm()
	{
		gameSound.ChangeVolumeBgm(0.3f);
	}

	void gameStart()
	{
		Resources.UnloadUnusedAssets();
		setKickOff();
		gameUI.SetComment("KICK OFF");
	}

	/// <summary>
	/// Both teams are positioned now, and play starts one second later in kickOff.
	/// </summary>
	void setKickOff()
	{
		aiAlly.SetKickOffPosition();
		aiEnemy.SetKickOffPosition();
		gameSound.put("clipKickoff");
		Invoke("kickOff",1);
	}

	void kickOff()
	{
		// Only the first kickoff of the first half, with the start seconds still at zero, starts a
		// fresh timer; every other kickoff resumes it.
		if( IsSecondHalf || timer.GetStartSec() > 0 )
		{
			timer.Restart();
		}
		else
		{
			timer.StartTimer();
		}
		aiAlly.KickOff();
		aiEnemy.KickOff();
		// ONGAME is set only after both AIs kick off; it enables Update counting and the goal and
		// line-out handlers.
		state = State.ONGAME;
		replay.StartRecord();

	}
	
	void switchOnOffence()
	{
		if( aiAlly.OnOffence )
		{
			aiAlly.OnOffence = false;
			aiEnemy.OnOffence = true;
			cameraController.SetOnOffence(-1,IsSecondHalf);
		}
		else
		{
			aiAlly.OnOffence = true;
			aiEnemy.OnOffence = false;
			cameraController.SetOnOffence(1,IsSecondHalf);
		}
		
	}

	
	/// <summary>
	/// A goal is accepted during play, or during PREPARATION outside added time, but not while
	/// either player 4 holds the ball. GoalF scores for the ally in the first half and GoalB in the
	/// second, because ends swap; any other name scores for the enemy.
	/// </summary>
	public void Goal(string goalName )
	{
		if( state != State.ONGAME && state != State.PREPARATION )
		{
			return;
		}
		if( state == State.PREPARATION && timer.OnAdditionalTime )
		{
			return;
		}
		if( aiAlly.GetPlayerById(4).handingBall || aiEnemy.GetPlayerById(4).handingBall )
		{
			return;
		}
		// Setting GOAL first makes any pending showCommentCorner, cornerKick, showCommentGoalKick
		// or goalKick return without acting.
		state = State.GOAL;

		if( (goalName == "GoalF" && !IsSecondHalf ) || ( goalName == "GoalB" && IsSecondHalf ) )
		{
			gameUI.AddScore(true);
			currentGd++;
			isLastGoalAlly = true;
		}
		else
		{
			gameUI.AddScore(false);
			currentGd--;
			isLastGoalAlly = false;
		}

		gameSound.put("clipGoal");
		Debug.Log("GOAL!");
		ResetIsBound();
		Invoke("startReplay",1);
		timer.Pause();
	}

	void startReplay()
	{
	
		state = State.REPLAY;
		aiAlly.RemoveAnimationEvents();
		aiEnemy.RemoveAnimationEvents();
		aiAlly.SetReplayMode();
		aiEnemy.SetReplayMode();
		gameUI.SetButtons(false);
	
		replay.StartReplay();
		gameUI.SetSkip(true);
		gameSound.ChangeVolumeBgm(0.3f);
		cameraController.SetNextReplayPosition();

	}

	public void EndReplay()
	{
		IsBallFree = false;
		gameUI.SetSkip(false);
		state = State.PREPARATION;
		// The side that scored must not kick off. If the side on offence is the last scorer,
		// offence is switched; for example, if the ally is on offence and the ally scored, the
		// enemy kicks off.
		if( (aiAlly.OnOffence && isLastGoalAlly ) || (!aiAlly.OnOffence  && !isLastGoalAlly ) )
		{
			switchOnOffence();
		}

		setKickOff();
		gameUI.SetButtons(true);
		timer.Restart();
		goalFcloth.ClearTransformMotion();
		goalBcloth.ClearTransformMotion();
		gameSound.RestartBgm();
		ball.ResetBall();
		cameraController.SetNormalPosition(true);

	}

	public void SkipReplay()
	{
		replay.Skip();
		gameSound.RestartBgm();
	}
	
	/// <summary>
	/// Only acts in open play; during added time it ends the half instead of restarting.
	/// </summary>
	public void OutLineSide()
	{
		if( state != State.ONGAME )
		{
			return;
		}
		if( timer.OnAdditionalTime )
		{
			EndTime();
			return;
		}

		timer.Pause();
		Debug.Log("------------------------ side ");
		restartPosition = ball.GetHorizontalPosition();
		// Keeps x and snaps z to the nearer touchline at ±12; a ball at exactly z=0 goes to -12.
		if( restartPosition.z > 0 )
		{
			restartPosition = new Vector3(restartPosition.x,restartPosition.y,12);
		}
		else
		{
			restartPosition = new Vector3(restartPosition.x,restartPosition.y,-12);
		}
		state = State.PREPARATION;
		aiAlly.SetDefault();
		aiEnemy.SetDefault();
		Invoke("throwin",1);
		gameUI.SetComment("KICK-IN");
		gameSound.put("clipLine");
		// When either AI's IsBound is set, offence is flipped for both sides before the restart,
		// and then the flags are cleared.
		if( aiAlly.IsBound || aiEnemy.IsBound )
		{
			aiAlly.OnOffence = !aiAlly.OnOffence;
			aiEnemy.OnOffence = !aiEnemy.OnOffence;
		}
		ResetIsBound();
		IsBallFree = false;
	}

	/// <summary>
	/// Runs one second after OutLineSide, using the restartPosition it stored.
	/// </summary>
	void throwin()
	{
		Debug.Log("throwin");
		state = State.THROWIN;
		aiAlly.SetThrowIn(restartPosition);
		aiEnemy.SetThrowIn(restartPosition);
		
		if( aiAlly.OnOffence )
		{
			cameraController.SetOnOffence(1,IsSecondHalf);
		}
		else
		{
			cameraController.SetOnOffence(-1,IsSecondHalf);
		}
		gameUI.SetButtons(true);
		
		replay.ResetRecord();
		timer.Restart();

	}

	public void AllyToDefence()
	{
		aiAlly.switchSteelDefender();
	}

	public void OutLineCorner()
	{
		if( state != State.ONGAME )
		{
			return;
		}
		if( timer.OnAdditionalTime )
		{
			EndTime();
			return;
		}

		state = State.PREPARATION;
		
		if( aiAlly.IsBound || aiEnemy.IsBound )
		{
			aiAlly.OnOffence = !aiAlly.OnOffence;
			aiEnemy.OnOffence = !aiEnemy.OnOffence;
		}
		ResetIsBound();
		IsBallFree = false;
		timer.Pause();
		// Corner versus goal kick is decided by aiAlly.IsCorner. The corner quadrant comes from
		// the signs of the ball's x and z; for example, x=5 and z=-3 picks FrontUnder, which gives
		// (20.9, 0, -11.6).
		if( aiAlly.IsCorner() )
		{
			Debug.Log("Corner:" + ball.GetHorizontalPosition());
			if( ball.transform.position.x > 0 )
			{
				if( ball.transform.position.z > 0 )
				{
					currentMultiply = cornerPointMultiply["FrontUp"];
				}
				else
				{
					currentMultiply = cornerPointMultiply["FrontUnder"];
				}
				
			}
			else
			{
				if( ball.transform.position.z > 0 )
				{
					currentMultiply = cornerPointMultiply["BackUp"];
				}
				else
				{
					currentMultiply = cornerPointMultiply["BackUnder"];
				}
			}
			restartPosition = new Vector3(cornerPoint.x * currentMultiply.x,cornerPoint.y * currentMultiply.y,cornerPoint.z * currentMultiply.z);
			Invoke("showCommentCorner",0.3f);

		}
		else
		{
			Debug.Log("GoalKick:" + ball.GetHorizontalPosition());
			Invoke("showCommentGoalKick",0.3f);

		}

	}

	/// <summary>
	/// Unlike showCommentGoalKick, this also checks added time and ends the half instead of giving
	/// the corner.
	/// </summary>
	void showCommentCorner()
	{
		if( state == State.GOAL )
		{
			return;
		}
		if( timer.OnAdditionalTime )
		{
			EndTime();
			return;
		}
		aiAlly.SetDefault();
		aiEnemy.SetDefault();
		gameUI.SetComment("CORNER KICK");
		gameSound.put("clipLine");
		Invoke("cornerKick",0.8f);

	}

	void cornerKick()
	{
		if( state == State.GOAL )
		{
			return;
		}

		
		
		
		state = State.CORNER;
		aiAlly.SetCornerKick(restartPosition,currentMultiply);
		aiEnemy.SetCornerKick(restartPosition,currentMultiply);
		
		if( aiAlly.OnOffence )
		{
			cameraController.SetOnOffence(1,IsSecondHalf);
		}
		else
		{
			cameraController.SetOnOffence(-1,IsSecondHalf);
		}
		gameUI.SetButtons(true);
		
		replay.ResetRecord();
		timer.Restart();
	}

	void showCommentGoalKick()
	{
		if( state == State.GOAL )
		{
			return;
		}
		
		aiAlly.SetDefault();
		aiEnemy.SetDefault();
		gameUI.SetComment("GOAL CLEARANCE");
		gameSound.put("clipLine");
		Invoke("goalKick",0.8f);

	}

	void goalKick()
	{
		if( state == State.GOAL )
		{
			return;
		}

		
		// The side not on offence takes the goal kick.
		if( !aiAlly.OnOffence )
		{
			
			aiAlly.SetMyGoalKick();
		}
		else
		{
			
			aiEnemy.SetMyGoalKick();
		}
		
		replay.ResetRecord();
		timer.Restart();
	}

	/// <summary>
	/// Steals other than the goalkeeper's are ignored within 0.5 s of the previous successful
	/// steal. Both AIs then run Steel, and the camera follows whichever side is on offence.
	/// </summary>
	public void Steel(bool isGk = false)
	{
		Debug.Log("GameManager:Steel");
		if( !isGk && stlBuf < 0.5f )
		{
			return;
		}
		Debug.Log("GameManager:Steel:Success");
		
		
		stlBuf = 0;
		gameUI.ResetGauge();
		ResetIsBound();
		aiAlly.Steel();
		aiEnemy.Steel();
		if( aiAlly.OnOffence )
		{
			cameraController.SetOnOffence(1,IsSecondHalf);
		}
		else
		{
			cameraController.SetOnOffence(-1,IsSecondHalf);
		}
	}

	public void DribbleTurn(float t)
	{
		aiEnemy.SetInertial(t);
	}

	public void StartPause()
	{
		preState = state;
		state = State.PAUSE;
		// Setting timeScale to 0 stops deltaTime and the Invoke delays, so pending restart steps
		// wait for EndPause.
		Time.timeScale = 0;
		cameraController.SetPausePosition();
	}

	public void EndPause()
	{
		state = preState;
		Time.timeScale = 1;
		cameraController.SetNormalPosition();
	}
	
	public void ResetIsBound()
	{
		aiAlly.IsBound = aiEnemy.IsBound = false;
	}

	public void LeagueEnd()
	{
		ball.gameObject.SetActive(false);
		int myRank = gameUI.ShowRankList();
		aiAlly.SetLeagueClearPosition(myRank);
		gameUI.ShowTrophy(myRank);
		cameraController.SetLeagueClearPosition();
	}
	
	/// <summary>
	/// The saves and the scene load happen only when the fade callback runs.
	/// </summary>
	public void CompleteGame()
	{
		ShowAdmobToAn();
		// Saves progress for the five starting members, shows an ad unless disabled, then loads
		// the selection scene.
		gameUI.FadeEnd(() => {
			for( int i = 0; i < 5; i++ )
			{
				DB.instance.writeLvExp(DB.instance.StartMembers[i]);
			}
			Resources.UnloadUnusedAssets();
			if( !DB.instance.AdDisable )
			{
				admob.show();
			}
			
			UnityEngine.SceneManagement.SceneManager.LoadScene("select");});
	}

	void toSelectScene()
	{
		for( int i = 0; i < 5; i++ )
		{
			DB.instance.writeLvExp(DB.instance.StartMembers[i]);
		}
		Resources.UnloadUnusedAssets();
		if( !DB.instance.AdDisable )
		{
			admob.show();
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene("select");
	}

	/// <summary>
	/// Gets the current Android activity through UnityPlayer and calls its ShowAdmobs method if the
	/// activity is not null. It is called from Awake and CompleteGame.
	/// </summary>
	public void ShowAdmobToAn(){
		adJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		adJavaObject = adJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		if (adJavaObject != null)
		{
			adJavaObject.Call("ShowAdmobs");
		}
	}
}
