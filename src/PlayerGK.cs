using System;
using UnityEngine;
public class PlayerGK : Player {
	/// <summary>
	/// Cleared at the start of GKSetCatch and set when the adjusted reach ratio there exceeds 0.13;
	/// while it is true, a ball reaching a diving keeper is neither caught nor deflected.
	/// </summary>
	public bool shouldGoal;
	/// <summary>
	/// Signed sideways offset of the keeper from the line between the ball and the shot target; its
	/// sign and size choose the dive animation in GKSetCatch.
	/// </summary>
	public float distGKtoBallHorizn;
	public float kicking;
	public float grab;
	public float agility;
	/// <summary>
	/// Seconds left before a STEEL-state keeper may catch again; set to 0.5 after a deflection and
	/// counted down in Update.
	/// </summary>
	public float waitBound;


    protected override void Awake(){
		base.Awake ();
	}

    private void Update(){
        if(waitBound > 0f){
            waitBound -= Time.deltaTime;
        }
    }

	public override void plStart(){
	}

	public override void SetParamaters(PlayerMaster pm){
		// Example: speed 90 gives agility 4 and speed 750 gives 5; shoot 80 gives kicking 80 and
		// shoot 100 gives 96.
		agility = 4 + (pm.speed - 90) / 660f;
		grab = pm.physical;
		kicking = 80f + (pm.shoot - 80) * 0.8f;
		if (IsEnemy) {
			// Opposing keepers get up to 40% more agility and grab as stageRatio grows, while the
			// player's own keeper only gets up to 10% more grab.
			agility *= 1f + aiController.stageRatio * 0.4f;
			grab *= 1f + aiController.stageRatio * 0.4f;
		} else {
			grab *= 1f + aiController.stageRatio * 0.1f;
		}
	}

	protected override void OnTriggerStay(Collider other){
		if (aiController.gameManager.state == GameManage.State.REPLAY)
			return;
		else if (aiController.gameManager.state == GameManage.State.READY)
			return;
		// Checked in every state except REPLAY and READY, before the ONGAME/THROWIN filter below,
		// so the keeper can take the ball from a dribbling opponent at other times too.
		if (IsSteelSuccess (other)) {
            Debug.Log("GKSTEEL");
            AnimatorPlay ("GKCatchLow", -1, 0.5f);
			Catche ();
		}

		if (aiController.gameManager.state != GameManage.State.ONGAME && aiController.gameManager.state != GameManage.State.THROWIN)
			return;
		if (other.gameObject.name != "Ball")
			return;
		AnimatorStateInfo state1 = animator.GetCurrentAnimatorStateInfo(0);
		if (playerStatus.status == PlayerStatus.Status.CATCHING) {
			// A ball above height 2 passes over the keeper.
			if (ball.transform.position.y > 2) return;
			// GKSetCatch leaves the keeper in IdleG only when the shot was easy (nrr < 0.1), so
			// only then is the ball caught; any dive animation deflects it instead.
			if (state1.IsName ("IdleG")) {
                Debug.Log("GKCATCH");
                aiController.gameManager.gameSound.put("clipPass");
                if (ball.transform.position.y > 1) {
					AnimatorPlay ("GKCatchHigh", -1, 0.55f);
				} else {
					AnimatorPlay ("GKCatchLow", -1, 0.5f);
				}
				Catche ();
			} else if (!shouldGoal) {
				Debug.Log ("bound");
                aiController.gameManager.gameSound.put("clipPass");
                ball.Bound (fieldDirection);
				playerStatus.status = PlayerStatus.Status.DEFAULT;
				aiController.IsBound = true;
				handingBall = false;
                // Keeps the STEEL branch below from catching the ball again right after this
                // deflection.
                waitBound = 0.5f;
			}
		} else if (playerStatus.status == PlayerStatus.Status.RECEIVE) {
			playerStatus.RotateByJoystick (false);
			if (other.transform.position.y > 1.2f) {
				AnimatorPlay ("TrapUp");
			} else {
				AnimatorPlay ("Trap");
			}
			playerStatus.status = PlayerStatus.Status.DEFAULT;
			ball.Stop (ball.transform.position);
			aiController.SuccessPass (this);
            aiController.gameManager.state = GameManage.State.ONGAME;
            RunToDribble ();
		} else if(playerStatus.status == PlayerStatus.Status.STEEL && waitBound <= 0f){
            aiController.gameManager.state = GameManage.State.ONGAME;
            AnimatorPlay("GKCatchLow", -1, 0.5f);
            Catche();
        }
	}

	/// <summary>
	/// Succeeds when an opponent is dribbling or is in the first 30% of a kick animation, outside
	/// GOAL and READY; success also marks the keeper as holding the ball.
	/// </summary>
	protected override bool IsSteelSuccess(Collider other){
		bool success = false;
		if(other.gameObject.tag == "Player"){
			Player player = other.gameObject.GetComponent<Player>();
			if(player.IsEnemy != IsEnemy){
				PlayerStatus pStatus = player.playerStatus;
                if (pStatus.status == PlayerStatus.Status.DRIBBLE || (pStatus.status == PlayerStatus.Status.KICK && pStatus.GetNormalizedTime() < 0.3f))
                {
                    if (aiController.gameManager.state != GameManage.State.GOAL && aiController.gameManager.state != GameManage.State.READY)
                    {
                        success = true;
                    }
				}
			}
		}
		if(success){
			handingBall = true;
		}
		return success;
	}

	public void Catche(){
		handingBall = true;
		aiController.Catch ();
	}
		
	public override void SetPosition(Vector3 pos){
		base.SetPosition (pos);
		// Keeps the keeper's offence position at its initial spot whenever it is repositioned.
		offencePosition = initPosition;
	}

	public override void RunToDribble(){
		animator.SetBool ("HaveBall", true);
		animator.SetInteger ("RunSpeed", 0);
		playerStatus.status = PlayerStatus.Status.DRIBBLE;
	}

	/// <summary>
	/// Left empty, so the keeper never runs to offence or defence positions.
	/// </summary>
	public override void RunToOffence(bool receiveChange = false){

	}
		
	public override void RunToDefence(){
	}

	public override void RunToSteel(){
		playerStatus.status = PlayerStatus.Status.STEEL;
	}

	public void GKSetCatch(Vector3 target, float prmShoot, float reachRatio, int direct){
		playerStatus.status = PlayerStatus.Status.CATCHING;
		shouldGoal = false;
		// The angle is taken between the ball-to-keeper and ball-to-target directions; v is the
		// point on the shot line at the keeper's distance, and whether it lies beyond the keeper
		// along fieldDirection sets the sign.
		Vector3 from = transform.position - ball.GetHorizontalPosition ();
		Vector3 to = new Vector3 (target.x, 0, target.z) - ball.GetHorizontalPosition ();
		float a = Vector3.Angle (from, to);
		float dist = Vector3.Distance (transform.position, ball.GetHorizontalPosition ());
		Vector3 v = to.normalized * dist + ball.GetHorizontalPosition ();
		if ((fieldDirection < 0 && v.z < transform.position.z) || (fieldDirection > 0 && v.z > transform.position.z)) { 
			a *= -1;
		}

		// Example: dist 10 and a = 5° give about 0.87, which plays GKSaveLeft.
		distGKtoBallHorizn = dist * Mathf.Sin (a * Mathf.Deg2Rad);
		float gap = prmShoot - grab;
        // Example: reachRatio 0.05, prmShoot 100 and grab 80 give gap 20 and nrr 0.07; with direct
        // 2 that becomes 0.238, so shouldGoal is set.
        float nrr = reachRatio + gap / 1000f;
        if (direct == 1)
        {
            nrr = nrr * 1.5f;
        }
        else if (direct == 4)
        {
            nrr = nrr * 1.7f;
        }
        else if (direct == 2)
        {
            nrr = nrr * 3.4f;
        }
        else if (direct == 3)
        {
            nrr = nrr * 2.2f;
        }
		if (nrr > 0.13f) {
			shouldGoal = true;
		}

        Debug.Log("gap : " + gap + " / rr : " + reachRatio + " / nrr : " + nrr);

        if (nrr < 0.1f) {
            AnimatorPlay ("IdleG", -1);
		} else {
			// Start point of the jump animations: dist 10 gives t = 1/3 and a normalized start of
			// 1/6; beyond distance 30, t turns negative.
			float t = (30f - dist) / 60;
			
			if (distGKtoBallHorizn > 1f) {
				AnimatorPlay ("GKJumpLeft", -1, t / 2f);
			} else if (distGKtoBallHorizn > 0.4f && distGKtoBallHorizn <= 1f) {
				AnimatorPlay ("GKSaveLeft", -1);
			} else if (distGKtoBallHorizn < -0.4f && distGKtoBallHorizn >= -1f) {
				AnimatorPlay ("GKSaveRight", -1);
			} else if (distGKtoBallHorizn < -1) {
				AnimatorPlay ("GKJumpRight", -1, t / 2f);
			} else {
				AnimatorPlay ("GKSaveCenter", -1);
			}
		}

		// Any shot with nrr of at least 0.05 returns the keeper to DEFAULT when the motion ends,
		// unless a catch has already turned it to dribbling.
		if (nrr >= 0.05f) {
            frameEventReceiver.EndMotion = delegate {
                if (playerStatus.status != PlayerStatus.Status.DRIBBLE)
                {
                    playerStatus.status = PlayerStatus.Status.DEFAULT;
                }
			};
		}
	}

	public void GoalKick(float powerRatio = 1f, bool autoTarget = false){
        Debug.Log("GoalKick : autoTarget : " + autoTarget);
		if(IsEnemy){
			autoTarget = true;
		}
		// Power never falls below 0.2 (force 8); a force above 30, that is a ratio above 0.75,
		// picks the big kick animations.
		if (powerRatio < 0.2f) {
			powerRatio = 0.2f;
		}
		float powerForce = powerRatio * 40f;
		if (powerForce > 30f) {
			if (handingBall) {
				AnimatorPlay ("GKKickHigh");
			} else {
				AnimatorPlay ("KickBig");
			}
		} else {
			if (handingBall) {
				AnimatorPlay ("GKKickLow");
			} else {
				AnimatorPlay ("KickSmall");
			}
		}
		// A paused animator is restarted so the kick's frame events can fire.
		if (animator.speed == 0f) {
			animator.speed = 1f;
		}
		playerStatus.status = PlayerStatus.Status.KICK;
		frameEventReceiver.KickImpact = delegate {
			aiController.gameManager.IsBallFree = true;
			// Example: powerRatio 1 and kicking 80 put the target about 11.33 units ahead along
			// the cursor's facing.
			Vector3 target = transform.position + aiController.cursor.transform.forward * powerRatio * (10f + kicking / 60f);
			if(autoTarget){
				// Auto targeting, always used by opponents, aims at x = 0 with z chosen at random
				// between -8 and 8.
				target = new Vector3(0f, 0f, UnityEngine.Random.Range(-8f, 8f));
			}
            Debug.Log("GoalKick : " + target + " / autoTarget : " + autoTarget);
			if(autoTarget){
				ball.Kick(transform.position, target, 35f, 3f);
			}else{
				ball.Kick(transform.position, target, 60f, 3f);
			}
			handingBall = false;
			aiController.Restart (target, true);
		};
		frameEventReceiver.EndMotion = delegate {
			animator.SetBool ("HaveBall", false);
			RunOrSetToInit(true);
		};
	}

	public override void Pass(float pr, bool chip, Action impactAction = null, Transform passReceiver = null){
		// Every pass by the keeper becomes a goal kick; chip, impactAction and passReceiver are
		// not used.
		GoalKick (pr);
	}
}
