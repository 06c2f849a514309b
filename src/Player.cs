/*
 * Drives one footballer: it builds the visible model, holds the player's stats, and turns calls
 * from the AI controller into PlayerStatus changes and animator commands. Actions such as Pass,
 * Shoot, Throw and CornerKick start an animation and register callbacks on frameEventReceiver. The
 * ball only leaves at the KickImpact event, through kick, and EndMotion sends the player back to
 * offence. OnTriggerStay handles receiving, intercepting and stealing. Steals weigh contact time
 * per opponent, which Update drains, against the stored physical gap. SetDirection has to run
 * before SetPosition, because the offence offset is signed by fieldDirection.
 */
using UnityEngine;
using System;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Resolved in Awake from a parent object, as the enemy or the ally controller depending on
	/// IsEnemy; most methods reach the game manager, the cursor and the opposing keeper through it.
	/// </summary>
	protected AIController aiController;
	protected Animator animator;
	
    public PlayerStatus playerStatus;

	public TeamInfo teamInfo;
	public float shoot;
	public float physical;
	public float speed;

	public bool IsEnemy;
	public int MemberID;
	[SerializeField]
	protected RuntimeAnimatorController playerAnimatorController;
	/// <summary>
	/// Indexed by an opponent's MemberID and holds this player's physical minus that opponent's, as
	/// written by SetPhysicalGap; IsSteelSuccess compares it with the matching timeBodyPush slot.
	/// </summary>
	private float[] physicalGaps = new float[4];
	/// <summary>
	/// Per-opponent contact time that builds while pushing a ball carrier in IsSteelSuccess and
	/// drains in Update at a tenth of real time.
	/// </summary>
	private float[] timeBodyPush = new float[4];
	public FrameEventReceiver frameEventReceiver;

	public int fieldDirection;
	public int number;
	public Goal goal;
	public Ball ball;
	public GameObject ballP;
	public GameObject ballPA;
	public GameObject playerModel;
	public GameObject playerArmature;
	
	public Vector3 lookTarget;
	public Vector3 initPosition;
	public Vector3 offencePosition;

	public float DistanceBall {
		get{ return Vector3.Distance (transform.position, ball.GetHorizontalPosition ()); }
	}
	
	public float DistanceBallNext {
		// Measures to the ball's predicted position, passing the current distance divided by 15 to
		// GetNextPosition, so a farther ball is looked up further ahead.
		get{ return Vector3.Distance (transform.position, ball.GetNextPosition(DistanceBall / 15f)); }
	}

	public float AngleBall {
		get {
			Vector3 vec = ball.GetHorizontalPosition () - transform.position;
			// Vector3.Angle gives 0..180 from world -x; the bearing is mirrored to 180..360 when
			// the ball has larger z than the player. Example: ball along -x gives 0, ball along -z
			// gives 90, ball along +z gives 360 - 90 = 270.
			float ang = Vector3.Angle (Vector3.left, vec);
			if (transform.position.z - ball.GetHorizontalPosition ().z < 0)ang = 360 - ang;
			return ang;
		}
	}

	public float AngleGoal {
		get {
			Vector3 vec = goal.transform.position - transform.position;
			// Same bearing convention as AngleBall, measured toward the goal transform; Shoot
			// subtracts the body yaw from it.
			float ang = Vector3.Angle (Vector3.left, vec);
			if (transform.position.z - goal.transform.position.z < 0)ang = 360 - ang;
			return ang;
		}
	}

	public float DistanceGoal {
		get { return Vector3.Distance (transform.position, goal.GetPosition ()); }
	}

	/// <summary>
	/// Starts at 100 in Awake and is overwritten in OnTriggerStay with the distance to a dribbling
	/// or kicking player while this one is stealing.
	/// </summary>
	public float pushDistancePlayers;
	
	public float SteelerPoint;

	public bool handingBall;
	
	protected virtual void Awake ()
	{
		// Enemies use the model already placed under this object. Allies spawn the prefab chosen
		// by their starting member number and turn it 90° about y.
		if (IsEnemy) {
			playerModel = transform.FindChild("player_v06fbx").gameObject;
		} else {
			number = DB.instance.StartMembers[MemberID];
			playerModel = (GameObject)Instantiate(Resources.Load("Prefab/Players/player_num" + number.ToString()));
			playerModel.transform.parent = transform;
			playerModel.transform.localPosition = Vector3.zero;
			playerModel.transform.localRotation = Quaternion.Euler(new Vector3(0, 90.0f, 0));
		}
		animator = GetComponentInChildren<Animator> ();
		frameEventReceiver = GetComponentInChildren<FrameEventReceiver> ();
		ballP = playerModel.transform.FindChild ("ball_p").gameObject;
		// Stages 21 to 30 inclusive swap the in-hand ball mesh to the black ball material.
		if (DB.instance.SelectedStageId >= 21 && DB.instance.SelectedStageId <= 30)
			ballP.GetComponent<SkinnedMeshRenderer> ().material = (Material)Resources.Load("material/ball_black");
		// Pass moves the ball to this armature bone at kick impact, which makes it the launch
		// point.
		ballPA  = playerModel.transform.FindChild ("Armature/Ball_P").gameObject;
		playerArmature = playerModel.transform.FindChild ("Armature").gameObject;
		if (IsEnemy) {
			aiController = GetComponentInParent<AIControllerEnemy> ();
		} else {
			aiController = GetComponentInParent<AIControllerAlly> ();
		}

		if (playerStatus == null) {
			playerStatus = GetComponent<PlayerStatus> ();
		}
		// Starts far away, so no player contact is recorded until OnTriggerStay measures one.
		pushDistancePlayers = 100f;
	}

	public void SetDirection(int dir)
	{
		fieldDirection = dir;
		// A fieldDirection of 1 attacks GoalF and any other value attacks GoalB; SetPosition and
		// SetKickOffCenter also multiply offsets by it, so -1 mirrors them.
		if (fieldDirection == 1) {
			goal = GameObject.Find ("GoalF").GetComponent<Goal> ();
		} else {
			goal = GameObject.Find ("GoalB").GetComponent<Goal> ();
		}

		if (playerStatus == null) {
			playerStatus = GetComponent<PlayerStatus> ();
		}

		playerStatus.SetGoal ();
	}

	public virtual void SetPosition (Vector3 pos)
	{
		// The offence position moves along x by a signed amount that shrinks as |x| grows: |x| ≤ 5
		// moves 18, ≤ 10 moves 16, ≤ 15 moves 14, and beyond that 12. Example: x = -8 with
		// fieldDirection 1 gives -8 + 16 = 8. If fieldDirection is still 0, it equals the start
		// position, and y is forced to 0.
		initPosition = pos;
		float x = Mathf.Abs (initPosition.x);
		if (x <= 5f) {
			offencePosition = new Vector3 (initPosition.x + (18f * fieldDirection), 0, initPosition.z);
		} else if (x > 5f && x <= 10f) {
			offencePosition = new Vector3 (initPosition.x + (16f * fieldDirection), 0, initPosition.z);
		} else if (x > 10f && x <= 15f) {
			offencePosition = new Vector3 (initPosition.x + (14f * fieldDirection), 0, initPosition.z);
		} else if (x > 15f) {
			offencePosition = new Vector3 (initPosition.x + (12f * fieldDirection), 0, initPosition.z);
		}
	}

	public void SetTeam (TeamInfo ti)
	{
		teamInfo = ti;
		// MemberID 4 keeps the uniform it already has.
		if (MemberID != 4)
			SetUniform (teamInfo.color);
	}
	
	public virtual void SetParamaters (PlayerMaster pm)
	{
		// Speed is centred on 4, and each 100 points of the stat above 90 add 0.2, so 140 gives
		// 4.1. Enemies then scale by stageRatio: speed gains 30% and physical and shoot gain 40%
		// per unit of ratio. With a ratio of 0.5, 4.1 becomes 4.715.
		speed = 4.0f + ((pm.speed - 90f) / 500.0f);
		physical = pm.physical;
		shoot = pm.shoot;

		if (IsEnemy) {
			speed *= 1.0f + (aiController.stageRatio * 0.3f);
			physical *= 1.0f + (aiController.stageRatio * 0.4f);
			shoot *= 1.0f + (aiController.stageRatio * 0.4f);
		}
	}

	public float GetPassAngle (float dribblerAngle) {
		// The bearing is taken from +z to the ball and mirrored to 180..360 when the player is
		// right of the ball in x. It is then turned into an unsigned gap to dribblerAngle, folded
		// into 0..180. Example: dribblerAngle 350 and bearing 10 give 340, which folds to 20. The
		// bearing also stays in passAngle.
		Vector3 vec = ball.GetHorizontalPosition () - transform.position;
		passAngle = Vector3.Angle (Vector3.forward, vec);
		
		if (this.transform.position.x > ball.GetHorizontalPosition ().x)
			passAngle = 360 - passAngle;
		
		float a = Mathf.Abs (dribblerAngle - passAngle);
		if (a > 180)
			a = 360 - a;
		return a;
	}
	
	public void SetPhysicalGap(int em,float phy){
		// The array holds four slots, so an em outside 0..3 throws.
		physicalGaps [em] = physical - phy;
	}
	
	public virtual void plStart(){}

	public float passAngle;
	
	void SetUniform(string cl)
	{
		Texture tex;
		
		// Enemy textures are picked by the team colour and MemberID. Ally textures are picked by
		// the globally selected colour and the player's number, so cl plays no part for allies.
		if (IsEnemy) {
			tex = (Texture)Resources.Load ("texture/uniform/uni_" + cl + "_e" + MemberID.ToString());
		} else {
			tex =(Texture) Resources.Load("texture/uniform/uni_" + DB.instance.CurrentColor + "_m" + number);
		}
		playerModel.transform.FindChild ("body").gameObject.GetComponent<Renderer> ().material.mainTexture = tex;
	}
	
	/// <summary>
	/// 0 means no trap, 1 a ground Trap and 2 a TrapUp or TrapHead. It is set in OnTriggerStay,
	/// cleared 0.5 s later by resetTrapFlg, and read by Shoot to choose the shot kind.
	/// </summary>
	public int trapping = 0;

	void Update ()
	{
		// Each timer drains only while positive, at a tenth of the frame time.
		for (int i = 0; i < 4; i++) {
			if (timeBodyPush[i] > 0) {
				timeBodyPush [i] -= Time.deltaTime / 10f;
			}
		}

		if ((playerStatus.status == PlayerStatus.Status.OFFENCE
			|| playerStatus.status == PlayerStatus.Status.DEFENCE)) {
			// When facing roughly +x (yaw 70..110), a ball bearing of 0..140 sets FaceOrient 1 and
			// 220..360 sets 2. When facing roughly -x (250..290), the bands are mirrored with 1
			// and 2 swapped. Every other yaw, or a bearing between bands, sets 0.
			if (this.transform.rotation.eulerAngles.y > 70f && this.transform.rotation.eulerAngles.y < 110f) {
				if (AngleBall > 0 && AngleBall < 140f) {
					animator.SetInteger ("FaceOrient", 1);
				} else if (AngleBall > 220f && AngleBall < 360f) {
					animator.SetInteger ("FaceOrient", 2);
				} else {
					animator.SetInteger ("FaceOrient", 0);
				}
			} else if(this.transform.rotation.eulerAngles.y > 250f && this.transform.rotation.eulerAngles.y < 290f) {
				if (AngleBall > 40f && AngleBall <= 180f) {
					animator.SetInteger ("FaceOrient", 2);
				} else if (AngleBall > 180f && AngleBall < 320f) {
					animator.SetInteger ("FaceOrient", 1);
				} else {
					animator.SetInteger ("FaceOrient", 0);
				}
			} else {
				animator.SetInteger ("FaceOrient", 0);
			}
		}
		if (playerStatus.status == PlayerStatus.Status.RECEIVE) {
			// While receiving, the value is 2 when yaw is outside 90..270 and 1 inside, and the
			// two swap when fieldDirection is -1.
			int i = 2;
			if(this.transform.rotation.eulerAngles.y > 90f && this.transform.rotation.eulerAngles.y < 270f){i = 1;}
			if(fieldDirection == -1){if(i==2){i=1;}else{i=2;}}
			animator.SetInteger ("FaceOrient",i);
		}
	}
	
	protected virtual bool IsSteelSuccess(Collider other){
		bool flg = false;
		// Only a stealing player can win the ball, and only when it is not in its LostBall
		// animation and has no inertial time left. It must also be touching the localBallCol
		// collider, whose parent carries the ball.
		if (playerStatus.status != PlayerStatus.Status.STEEL)return flg;
		if (playerStatus.animatorInfo.IsName ("LostBall"))return flg;
		if (playerStatus.inertialTime > 0)return flg;

		if (other.gameObject.name == "localBallCol") {
			
			Player dr = other.transform.parent.GetComponent<Player> ();
			// Carriers with MemberID 4 can't be robbed, and returning here keeps the four-slot
			// arrays from being indexed with 4.
			if (dr.MemberID == 4) {
				return flg;
			}
			AnimatorStateInfo animsp = dr.playerStatus.animatorInfo;
			// Traps, passes and aerial kicks shield the ball from any steal.
			if (animsp.IsName ("TrapUp") || animsp.IsName ("TrapHead") || animsp.IsName ("Pass")) {
				return flg;
			}
			if (animsp.IsName ("KickOverhead") || animsp.IsName ("KickVolleyRight") || animsp.IsName ("KickVolleyLeft")) {
				return flg;	
			}

			PlayerStatus.Status dr_sta = dr.playerStatus.status;
			if (dr_sta == PlayerStatus.Status.DRIBBLE) {
				// The steal succeeds once contact time × 200 exceeds the negated physical gap.
				// Example: a gap of -10 needs over 0.05 s against a dribbler, while during Trap
				// time builds at a third, so about 0.15 s. A positive gap passes at once while the
				// timer sits at zero.
				if (timeBodyPush [dr.MemberID] * 200f > physicalGaps[dr.MemberID] * -1f) {
					flg = true;
				} else if (animsp.IsName ("Trap")) {
					timeBodyPush [dr.MemberID] += Time.deltaTime / 3f;
				} else {
					timeBodyPush [dr.MemberID] += Time.deltaTime;
				}
			} else if (dr_sta == PlayerStatus.Status.KICK && dr.DistanceBall < 0.5f) {
				if (timeBodyPush [dr.MemberID] * 200f > physicalGaps[dr.MemberID] * -1f) {
					flg = true;	
				} else {
					timeBodyPush [dr.MemberID] += Time.deltaTime / 3f;
				}
			}
		}
		return flg;
	}
	
	protected virtual void OnTriggerStay (Collider other)
	{
		// No contact is processed during goal, centring or replay states.
		if (aiController.gameManager.state == GameManage.State.GOAL || aiController.gameManager.state == GameManage.State.CENTERING)return;
		if (aiController.gameManager.state == GameManage.State.REPLAY)return;

		if (other.gameObject.tag == "Player") {
			if (other.gameObject.GetComponent<Player> ().playerStatus.status == PlayerStatus.Status.DRIBBLE
				|| other.gameObject.GetComponent<Player> ().playerStatus.status == PlayerStatus.Status.KICK) {
				if (this.playerStatus.status == PlayerStatus.Status.STEEL)
				{
					pushDistancePlayers = Vector3.Distance (transform.position, other.transform.position);
				}
			}
		}

		if (IsSteelSuccess (other)) {
			Debug.Log ("steeler : " + gameObject.name + " / dribbler : " + other.transform.parent.gameObject.name);
			aiController.gameManager.Steel (false);
		}

		if (other.gameObject.name == "Ball") {
			if (playerStatus.status == PlayerStatus.Status.RECEIVE) {

				aiController.gameManager.ResetIsBound ();
				// The trap is chosen by ball height: above 1.8 is TrapHead, above 0.8 is TrapUp,
				// otherwise Trap.
				if (other.transform.position.y > 1.8f) {
					trapping = 2;
					AnimatorPlay("TrapHead");
				} else if (other.transform.position.y > 0.8f) {
					trapping = 2;
					AnimatorPlay("TrapUp");
				} else {
					trapping = 1;
					AnimatorPlay("Trap");
				}

				// The ball is stopped and deactivated as the receiver takes it. RunToDribble then
				// still sees RECEIVE, so it keeps the trap animation rather than playing
				// DribbleSlow.
				ball.Stop (ball.transform.position);
				ball.gameObject.SetActive (false);
				aiController.SuccessPass (this);
				aiController.gameManager.state = GameManage.State.ONGAME;
				RunToDribble ();

				// Invoke finds the method by its string name, so renaming resetTrapFlg would stop
				// the flag from clearing.
				Invoke ("resetTrapFlg", 0.5f);
			} else if (playerStatus.status == PlayerStatus.Status.STEEL || playerStatus.status == PlayerStatus.Status.DEFENCE) {
				// Defenders intercept only a ball slower than 13 (11 for enemies) or while
				// sliding. The ball must also rise at under 1.0 vertically and sit below 0.5 in
				// height.
				float spd = 13f;
				if (IsEnemy)spd = 11f;
				if (ball.GetVelocityMagnitude () < spd || playerStatus.animatorInfo.IsName ("Sliding")) {
					if (ball.GetVelocity ().y < 1.0f) {
						if (other.transform.position.y < 0.5f) {
							aiController.gameManager.gameSound.put ("clipPass");
							aiController.gameManager.state = GameManage.State.ONGAME;
							ball.Stop (ball.transform.position);
							aiController.gameManager.Steel (false);
						}
					}
				}
			}
		}
	}

	void resetTrapFlg(){
		trapping = 0;
	}

    public virtual void Pass (float powerRatio, bool chip, System.Action impactAction = null, Transform passReceiver = null)
	{
		if (playerStatus.status != PlayerStatus.Status.DRIBBLE)
			return;

        Vector3 target;
		// The default target lies 17 × powerRatio ahead along the cursor; a given receiver's
		// position replaces it.
		target = transform.position + (aiController.cursor.transform.forward * powerRatio * 17f);
		if(passReceiver != null){
			target = passReceiver.position;
		}
		lookTarget = new Vector3(target.x, 0, target.z);
		float dist = Vector3.Distance(target, this.transform.position);
		int p = 1;
		// KickPower is 2 beyond 25 units and 1 otherwise.
		if(dist > 25f)p = 2;
		animator.SetInteger("KickPower", p);

		Quaternion targetRotation = Quaternion.LookRotation( target - transform.position );
		float a1 = this.transform.rotation.eulerAngles.y;
		float a2 = targetRotation.eulerAngles.y;
		// Body yaw minus target yaw, wrapped to -180..180. Beyond ±150 the target is behind and
		// KickHeal plays. Otherwise Pass plays for chips or targets under 12 units, and KickSmall
		// for farther ones.
		float a3 = a1 - a2;
		if (a3 > 180.0f) 
			a3 -= 360.0f;
		else if (a3 < -180.0f) 
			a3 += 360.0f;

		if(a3 > 150f || a3 < -150f)
		{
			AnimatorPlay ("KickHeal");
		}
		else
			if (chip || dist < 12f) {
				AnimatorPlay ("Pass");
			} else {
				AnimatorPlay ("KickSmall");
			}

		// Longer passes get more lift and less power. Example: 35 units gives up 11 and pw 34,
		// scaled to 8.8 and 27.2. A chip then makes them 52.8 and 17.68.
		float up = 5f;
		float pw = 55f;
		if(dist > 20f && dist < 30f){up = 8f; pw = 38f;}		
		else if(dist > 30f && dist < 40f){up = 11f; pw = 34f;}
		else if(dist > 40f && dist < 50f){up = 14f; pw = 30f;}
		else if(dist > 50f){up = 17f; pw = 27f;}
		pw *= 0.8f;
		up *= 0.8f;
		if(chip){
			pw *= 0.65f;
			up *= 6f;
		}

        // The status stays KICK from here until the frame events fire.
        playerStatus.status = PlayerStatus.Status.KICK;
		frameEventReceiver.KickImpact = delegate (){
            if (impactAction != null)impactAction();
			aiController.gameManager.gameSound.put("clipPass");
			ball.transform.position = ballPA.transform.position;
            // The closure reassigns the captured target, so a cursor pass aims where the cursor
            // points at impact. A receiver's position is likewise read at impact.
            target = this.transform.position + (aiController.cursor.transform.forward * powerRatio * 17f);
			if(passReceiver != null){
					kick(ball.transform.position, passReceiver.position, pw, up);
			}else{
            kick(ball.transform.position, target, pw, up);
			}

			animator.SetBool("HaveBall", false);
		};
		frameEventReceiver.EndMotion = delegate (){
			animator.SetInteger("KickPower", 0);
			RunToOffence(false);
		};
	}

	public void Receive ()
	{
        Debug.Log("Receive():" + name + ":" + playerStatus.status);
		// From any other status, or during a Pass or KickSmall animation, the call does nothing.
		if (playerStatus.status != PlayerStatus.Status.OFFENCE && playerStatus.status != PlayerStatus.Status.DEFAULT) return;
		if (playerStatus.animatorInfo.IsName ("Pass") || playerStatus.animatorInfo.IsName ("KickSmall")) return;

		playerStatus.status = PlayerStatus.Status.RECEIVE;
		animator.SetInteger ("RunSpeed", 3);
		AnimatorPlay ("RunFast");
	}

	public void disengageBall(Vector3 ori)
	{
		animator.SetInteger ("RunSpeed", 0);
		animator.SetBool ("HaveBall", false);
		AnimatorPlay ("Idle");
		// ori is a local direction and is turned into world space. The ball goes from the player's
		// position toward one step of ori with power 150 and lift 0.1.
		kick (transform.position, transform.position + transform.TransformDirection (ori), 150f, 0.1f);
	}
	
	public void Shoot (float powerRatio, float reachRatio, Transform targetTr = null)
	{
		if (playerStatus.status != PlayerStatus.Status.DRIBBLE) {
            return;
		}

		// The goal bearing minus body yaw, wrapped to -180..180.
		float eulerY = AngleGoal - transform.rotation.eulerAngles.y;
		if (eulerY > 180f) {
			eulerY -= 360f;
		} else if (eulerY < -180f) {
			eulerY += 360f;
		}
		// The shot kind stays 0 unless a trap happened in the last 0.5 s.
		int direct = 0;
		if (trapping == 2) {
			// After a high trap, the kind is 3 for -150..-30 and stays 0 only for 60..120. Every
			// other angle becomes 2.
			if (eulerY <= -30f && eulerY >= -150f) {
				direct = 3;
			} else if (Mathf.Abs (eulerY) < 45f || Mathf.Abs (eulerY) > 135f) {
				direct = 2;
			} else {
				direct = 0;
			}
			if(direct == 0){
				if(!(eulerY > 60f) || !(eulerY < 120f)){
					direct = 2;
				}
			}
		} else if (trapping == 1) {
			// After a ground trap, the kind is 4 when the angle is -120..-60 and the goal is under
			// 10 away; otherwise it is 1.
			if(eulerY <= -60f && eulerY >= -120f && DistanceGoal < 10f){
				direct = 4;
			}else{
				direct = 1;
			}
			if(IsEnemy)Debug.Log("AGL_SHOOT : " + eulerY);
		}
		Vector3 target = transform.position + (aiController.cursor.transform.forward * powerRatio * 10f);
		if(targetTr != null){target = targetTr.position;}

		animator.SetInteger ("RunSpeed", 2);
		lookTarget = new Vector3(target.x, 0, target.z);
		playerStatus.status = PlayerStatus.Status.KICK;
		frameEventReceiver.KickImpact = delegate (){
			Debug.Log("ShootImpact!");
			// In additional time the impact returns early: the ball is not kicked and the shot
			// counters are not bumped.
			if(aiController.gameManager.timer.OnAdditionalTime){
				Debug.Log("ShootCancel");
				return;
			}
			if(targetTr == null){
				target = this.transform.position + (aiController.cursor.transform.forward * powerRatio * 10f);
			}
			aiController.gameManager.gameSound.put("clipShoot");
			// The opposing keeper gets the target, shoot stat, reach ratio and shot kind before
			// the ball moves.
			aiController.OtherGK.GKSetCatch(target,shoot,reachRatio,direct);
			ball.transform.position = this.transform.position;
			
			// Kinds 2 and 3 launch from raised points (1.3 and 2) toward low ones (0.1 and -1).
			// The others set lift by target height: 0.1 gives 0.1, 1.9 gives 0.2, and anything
			// else 0.15.
			if(direct == 2){
				kick(new Vector3(ball.transform.position.x,1.3f,ball.transform.position.z),
				     new Vector3(target.x,0.1f,target.z),0.8f,0f,true);
			}else if(direct == 3){
				kick(new Vector3(ball.transform.position.x,2f,ball.transform.position.z),
				     new Vector3(target.x,-1f,target.z),0.8f,0f,true);
			}else if(target.y == 0.1f){
				kick(ball.transform.position, target, 0.8f,0.1f,true);
			}else if(target.y == 1.9f){
				kick(ball.transform.position, target, 0.8f,0.2f,true);
			}else{
				kick(ball.transform.position, target, 0.8f,0.15f,true);
			}

			aiController.gameManager.IsBallFree = true;
			if (!IsEnemy) {
				aiController.gameManager.cntShootAlly++;
			} else {
				aiController.gameManager.cntShootEnemy++;
			}
			animator.SetBool("HaveBall", false);
		};
		frameEventReceiver.EndMotion = delegate (){
			Debug.Log("ShootEnd");
			animator.SetInteger("KickPower", 0);
			RunToOffence(false);
		};

		// Kind 1 cross-fades into KickBig over 0.3 after a high trap and otherwise starts it at
		// 40%. Kinds 2 and 3 only set KickPower to 3 and 4.
		if (direct == 1) {
			if (playerStatus.animatorInfo.IsName ("TrapUp") || playerStatus.animatorInfo.IsName ("TrapHead")) {
				animator.CrossFade ("KickBig", 0.3f, -1, 0); 
			} else {
				AnimatorPlay ("KickBig", -1, 0.4f);
			}
			animator.SetInteger ("KickPower", 2);
		} else if (direct == 2) {
			animator.SetInteger ("KickPower", 3);
		} else if (direct == 3) {
			animator.SetInteger ("KickPower", 4);
		} else if (direct == 4) {
			animator.SetInteger ("KickPower", 2);
			AnimatorPlay ("KickHeal");
		} else {
			animator.SetInteger ("KickPower", 2);
			AnimatorPlay ("KickBig");
		}
	}

	public virtual void RunToDribble ()
	{
        Debug.Log("RunToDribble():" + name + ":" + playerStatus.status);

		animator.SetBool ("HaveBall", true);
		animator.SetInteger ("RunSpeed", 2);
		// A player coming from RECEIVE keeps the trap animation that OnTriggerStay started.
		if (playerStatus.status != PlayerStatus.Status.RECEIVE) {
			AnimatorPlay ("DribbleSlow");
		}
		playerStatus.status = PlayerStatus.Status.DRIBBLE;
	}

	public virtual void RunToSteel ()
	{
		// Only a defending player switches to stealing.
		if (playerStatus.status != PlayerStatus.Status.DEFENCE) return;

		animator.SetInteger ("RunSpeed", 2);
		animator.SetBool ("Warning", false);
		if (!playerStatus.animatorInfo.IsName ("RunSteel")) {
			AnimatorPlay ("RunSteel");
		}
		playerStatus.status = PlayerStatus.Status.STEEL;
	}

	public void Sliding ()
	{
		AnimatorPlay ("Sliding");
	}

	public void LostBall ()
	{
		Debug.Log("LostBall():" + name + ":" + playerStatus.status);
		animator.SetBool ("HaveBall", false);
		// Beyond 3 units the player turns straight to defence. The status is set to DEFAULT first,
		// because RunToDefence ignores DEFENCE and LOSTBALL.
		if (DistanceBall > 3f) {
			playerStatus.status = PlayerStatus.Status.DEFAULT;
			RunToDefence ();
		} else {
			playerStatus.status = PlayerStatus.Status.LOSTBALL;
			AnimatorPlay ("LostBall");
			// Up close, the EndLost event resets the status to DEFAULT and sends the player to
			// defence only if play is still ONGAME.
			frameEventReceiver.EndLost = delegate() {
				playerStatus.status = PlayerStatus.Status.DEFAULT;
				if(aiController.gameManager.state == GameManage.State.ONGAME)
					RunToDefence ();
			};
		}
	}

	public virtual void RunToOffence (bool receiveChange = false)
	{
		// With receiveChange false a receiver stays receiving, and true lets RECEIVE become
		// OFFENCE.
		if (receiveChange) {
			if (playerStatus.status == PlayerStatus.Status.OFFENCE) return;
		}else{
			if (playerStatus.status == PlayerStatus.Status.OFFENCE || playerStatus.status == PlayerStatus.Status.RECEIVE) return;
		}

		playerStatus.status = PlayerStatus.Status.OFFENCE;

		animator.SetBool ("HaveBall", false);
		animator.SetBool ("Warning", false);
		lookTarget = offencePosition;
		// MemberIDs up to 3 run fast and others run slow. A random start time keeps teammates' run
		// cycles out of step.
		if (MemberID <= 3) {
			animator.SetInteger ("RunSpeed", 3);
			if (!playerStatus.animatorInfo.IsName ("RunFast")) {
				AnimatorPlay ("RunFast", -1, UnityEngine.Random.value);
			}
		} else {
			animator.SetInteger ("RunSpeed", 2);
			if (!playerStatus.animatorInfo.IsName ("RunSlow")) {
				AnimatorPlay ("RunSlow", -1, UnityEngine.Random.value);
			}
		}
	}

	public virtual void RunToDefence ()
	{
		// LOSTBALL is left alone so the LostBall animation and its EndLost callback can finish.
		if (playerStatus.status == PlayerStatus.Status.DEFENCE || playerStatus.status == PlayerStatus.Status.LOSTBALL) {
			return;
		}

		playerStatus.status = PlayerStatus.Status.DEFENCE;

		animator.SetInteger ("RunSpeed", 2);

		if (!playerStatus.animatorInfo.IsName ("RunSlow")) {
			AnimatorPlay ("RunSlow", -1, UnityEngine.Random.value);
		}
	}

	public void RunOrSetToInit(bool isrun=true)
	{
		playerStatus.status = PlayerStatus.Status.DEFAULT;

		// With isrun true only the status resets. Otherwise the player is placed at initPosition,
		// or pushed to z = ±3.3 when inside the central 3.3 box. Example: (1, 0, 1) becomes (1, 0,
		// 3.3), and z = 0 goes to +3.3.
		if (!isrun) {
			Vector3 pos = initPosition;
			if(Mathf.Abs(initPosition.x) < 3.3f && initPosition.z<3.3f && initPosition.z>-3.3f){
				float zpos = 3.3f;
				if(initPosition.z < 0)
					zpos = -3.3f;
				pos = new Vector3(initPosition.x,initPosition.y,zpos);
			}
			transform.position = pos;
			transform.LookAt(Vector3.zero);

			// Even MemberIDs idle with IdleA and odd ones with Idle.
			if (MemberID % 2 == 0) {
				AnimatorPlay ("IdleA", -1, UnityEngine.Random.value);
			} else {	
				AnimatorPlay ("Idle", -1, UnityEngine.Random.value);
			}
		}
	}

	public void SetKickOffCenter(int passPos) {

		playerStatus.status = PlayerStatus.Status.DEFAULT;
		animator.SetBool ("HaveBall", false);
		AnimatorPlay ("IdleA", -1, UnityEngine.Random.value);
		// passPos 0 sits at x = -0.4·fieldDirection and passPos 1 at (-0.2, -2)·fieldDirection.
		// Any other value only resets the status and the animation.
		if (passPos == 0) {
			transform.position = new Vector3 (-0.4f * fieldDirection, 0, 0);
			transform.rotation = (fieldDirection == 1 ? Quaternion.Euler (new Vector3 (0, 110f, 0)) : Quaternion.Euler (new Vector3 (0, -80f, 0)));
		} else if (passPos == 1) {
			transform.position = new Vector3 (-0.2f * fieldDirection, 0, -2f * fieldDirection);
			transform.rotation = (fieldDirection == 1 ? Quaternion.Euler (new Vector3 (0, 50f, 0)) : Quaternion.Euler (new Vector3 (0, -140f, 0)));
		}
	}

	public void SetThrower(Vector3 pos){
		transform.position = pos;
		ball.SetHorizontalPosition (pos);
		AnimatorPlay ("KickSmall");
		// pauseThrow stays set, with status THROW, until Throw clears it.
		playerStatus.pauseThrow = true;
		playerStatus.status = PlayerStatus.Status.THROW;
	}

	public void Throw(Vector3 to, System.Action impactAction){
        if (playerStatus.status != PlayerStatus.Status.THROW)return;

		Quaternion targetRotation = Quaternion.LookRotation( to - transform.position );
		transform.rotation = targetRotation;

		lookTarget = to;
		animator.SetInteger("KickPower", 1);
		frameEventReceiver.KickImpact = delegate (){
			// The ball leaves from height 0.3 with power 38 and lift 4, and the throw-in restart
			// is signalled at impact.
			kick(new Vector3(transform.position.x,0.3f,transform.position.z),to,38f,4f);
			if(impactAction != null)impactAction();
			aiController.RestartThrowin();
		};
		frameEventReceiver.EndMotion = delegate (){
			RunToOffence(false);
		};
		playerStatus.pauseThrow = false;
		AnimatorPlay ("KickSmall");
	}

	public void SetCornerKicker(){
		playerStatus.status = PlayerStatus.Status.CORNER;
	}

	public void CornerKick(Vector3 to, System.Action impactAction){
		Quaternion targetRotation = Quaternion.LookRotation( to - transform.position );
		transform.rotation = targetRotation;

		lookTarget = ball.transform.position;
		animator.SetInteger("KickPower", 1);
		// The restart is signalled and the ball deactivated right away, before the KickImpact
		// event launches it.
		aiController.Restart(to, false);
		frameEventReceiver.KickImpact = delegate (){
			kick(new Vector3(ball.transform.position.x,0.2f,ball.transform.position.z),to,38f,3f);
			if(impactAction != null)impactAction();
		};
		frameEventReceiver.EndMotion = delegate (){
			RunToOffence(false);
		};
		ball.gameObject.SetActive(false);
		AnimatorPlay ("KickSmall");
	}

	protected void kick (Vector3 fromp, Vector3 to, float power, float up = 3f, bool isShoot = false)
	{
		// All ball launches in this class pass through here, and shots go to KickToGoal.
		aiController.kickWaitTime = 0.001f;
		Debug.Log("PLAYER:KICK()");
		if (isShoot) {
			ball.KickToGoal (fromp, to, power, up);
		} else {
			ball.Kick (fromp, to, power, up);
		}
	}

	public void AnimatorPlay(string name,int lyr,float t = float.NegativeInfinity){
		animator.Play (name, lyr, t);
		int mn = MemberID;
		if (IsEnemy)
			mn += 5;
		aiController.gameManager.replay.SetPlayTiming (mn);
	}
	
	public void AnimatorPlay(string name){
		animator.Play (name);
		int mn = MemberID;
		if (IsEnemy)
			mn += 5;
		aiController.gameManager.replay.SetPlayTiming (mn);
	}

	public void SetEndMotion(string name,float time,bool move,Vector3 pos,Vector3 rot){
		playerStatus.status = PlayerStatus.Status.RESULT;
		transform.position = pos;
		transform.rotation = Quaternion.Euler (rot);
		AnimatorPlay (name, -1, time);
		// A speed of 0 freezes the pose at the given normalized time, and 1 lets the animation
		// play.
		if (move) {
			animator.speed = 1;
		} else {
			animator.speed = 0;
		}
	}
}
