/*
 * Goalkeeper behaviour is a per-frame state machine that replaces the base Update: once AI, game
 * state and Animator checks pass, it reads the layer-0 animator state and acts on the inherited
 * status. DEFAULT returns the keeper to his start spot and switches to STEEL when the ball is
 * loose nearby. CATCHING drives dive and save motion. DRIBBLE holds the ball until GoalKick. KICK
 * steps forward. RECEIVE and STEEL chase or shadow the ball. timeGoalClearnce grows only in
 * DRIBBLE and is cleared in KICK, and movePosIdle caps the CATCHING side-step and is cleared in
 * DEFAULT.
 */
using UnityEngine;

public class PlayerStatusGK : PlayerStatus {

	private PlayerGK playerGK;

	private float timeGoalClearnce;

	public float movePosIdle;

	protected override void Awake () {

		base.Awake();

		playerGK = (PlayerGK)player;
	}

	protected override void Update() {

		if (aiController == null || aiController.gameManager.state == GameManage.State.PAUSE)
			return;

		if (aiController.gameManager.state == GameManage.State.REPLAY)
			return;

		// The Animator is looked up lazily in children, and the frame is skipped until one exists.
		if (animator == null) {

			animator = GetComponentInChildren <Animator>();

			if (animator == null) {

				return;
			}
		}

		animatorInfo = animator.GetCurrentAnimatorStateInfo(0);

		switch (status) {
			case Status.DEFAULT :

				// ボールが移動しているときは移動しないポーズでボールに飛び出さないようにする
				if (animatorInfo.IsName ("GKJumpRight") || animatorInfo.IsName("GKJumpLeft")
					|| animatorInfo.IsName("GKSaveRight") || animatorInfo.IsName("GKSaveLeft"))    
				{
					return;

				} else {

					// ボールがフリーになったらキャッチする意志を持つ(!=キャッチにいく)
					if (aiController.gameManager.IsBallFree && playerGK.DistanceBall < 7f) {
						
						status = Status.STEEL;

					} else {
		
						// idleのループ設定が動いてない時
						if (animator.speed == 0)
							animator.speed = 1;

						// Walking home is done in two legs: first sideways until |z| is at most
						// 0.5, then along x while |x| is under 19.5. Within 1 unit of initPosition
						// the keeper stops and faces the ball instead.
						if (Vector3.Distance (transform.position, player.initPosition) > 1f) {

							// 左右への移動
							if (Mathf.Abs(transform.position.z) > 0.5f) {
								
								transform.LookAt (player.initPosition);
								animator.SetInteger("RunSpeed", 2);
								transform.position += transform.TransformDirection (Vector3.forward) * Time.deltaTime * playerGK.agility / 2f;

							// その後前後への移動
							} else if (Mathf.Abs(transform.position.x) < 19.5f) {

								// Vector3.back is local, so the keeper keeps facing the origin
								// while stepping away from it; RunSpeed -1 drives a backward-run
								// animation.
								transform.LookAt (Vector3.zero);	// 滅多に後ろなので正面に戻ろうとする
								animator.SetInteger("RunSpeed", -1);
								transform.position += transform.TransformDirection (Vector3.back) * Time.deltaTime * playerGK.agility / 2f;
							}

						} else {

							// 到着時の定位置
							animator.SetInteger("RunSpeed", 0);

							// ボールに向かう (動くとブレるので初期位置に戻ったら止める)
							if (!animatorInfo.IsName("GKSaveCenter")) {
								transform.LookAt (ball.GetHorizontalPosition());
							}

							// GKDefaultNew->GKDefaultWaitに移行するために
							if (animatorInfo.IsName ("IdleG") && playerGK.DistanceBall > 7f) {

								playerGK.AnimatorPlay ("IdleA");
							}
						}

						// エリア外でボールをキャッチした時に破棄されるとバグるので初期化
						if (movePosIdle != 0)
							movePosIdle = 0;
					}
				}

				break;

			case Status.CATCHING :

				// Each dive moves the body along z at 3.5 units per second, but only between 15%
				// and 60% of the clip. fieldDirection flips the sign for the side the keeper
				// defends.
				if (animatorInfo.IsName ("GKJumpRight") && animatorInfo.normalizedTime > 0.15f && animatorInfo.normalizedTime < 0.6f) {

					transform.position += new Vector3(0, 0, player.fieldDirection) * Time.deltaTime * 3.5f;

				} else if (animatorInfo.IsName ("GKJumpLeft") && animatorInfo.normalizedTime > 0.15f && animatorInfo.normalizedTime < 0.6f) {

					transform.position += new Vector3(0, 0, -1 * player.fieldDirection) * Time.deltaTime * 3.5f;

				} else if (animatorInfo.IsName ("GKSaveRight") && animatorInfo.normalizedTime < 0.25f && !playerGK.shouldGoal) {

					transform.position += new Vector3(0, 0, player.fieldDirection) * Time.deltaTime * 2f;

				} else if (animatorInfo.IsName ("GKSaveLeft") && animatorInfo.normalizedTime < 0.25f) {

					transform.position += new Vector3(0, 0, -1 * player.fieldDirection) * Time.deltaTime * 2f;

				} else if (animatorInfo.IsName ("IdleG") && movePosIdle < Mathf.Abs(playerGK.distGKtoBallHorizn) && movePosIdle < 2f) {
					
					transform.position += new Vector3(0, 0, -1f * playerGK.distGKtoBallHorizn * player.fieldDirection) * Time.deltaTime * 2.5f;
					movePosIdle += Mathf.Abs(playerGK.distGKtoBallHorizn) * Time.deltaTime * 2.5f;
				}

			break;

			case Status.DRIBBLE :

				if (animatorInfo.IsName ("GKCatchLow") || animatorInfo.IsName ("GKCatchHigh")) {
				
					if (animatorInfo.normalizedTime > 0.95f)
						playerGK.AnimatorPlay ("GKKickLow");

				} else if (animatorInfo.IsName ("GKKickLow")) {
				
					// Freezing the animator holds the keeper in the kick pose while he carries the
					// ball.
					animator.speed = 0;

				} else if (animatorInfo.IsName ("Idle")) {
					
					playerGK.AnimatorPlay ("GKKickLow");
				}

				// Euler y comes back as 0 to 360, so it is mapped to -180 to 180. For example, 270
				// becomes -90. A cursor pointing back toward the keeper's own goal is then snapped
				// to 90 or -90 to match fieldDirection.
				float speedY = aiController.cursor.transform.rotation.eulerAngles.y;
				if (speedY > 180)
					speedY -= 360; 

				if (speedY < 0 && playerGK.fieldDirection == 1) {
					aiController.cursor.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
				} else if (speedY > 0 && playerGK.fieldDirection == -1) {
					aiController.cursor.transform.rotation = Quaternion.Euler(new Vector3(0, -90, 0));
				}

				// 代入
				ball.SetHorizontalPosition(transform.position);

				// 時間の処理
				timeGoalClearnce += Time.deltaTime;

				//　ゴールクリアランス（性格を加えて時間をセットにしても良い）
				if (player.IsEnemy) {
					
					// AI keepers turn toward the centre and kick after 2 seconds. Human keepers
					// aim with the joystick and are forced to kick toward the centre after 5
					// seconds.
					lookAtLerp(Vector3.zero);

					if (timeGoalClearnce >= 2f)
						playerGK.GoalKick (); // 必ずロングフワ

				} else {

					RotateByJoystick();

					if (timeGoalClearnce >= 5f) {
						transform.LookAt(Vector3.zero);
						playerGK.GoalKick();
					}
				}

				if (!aiController.cursor.activeSelf)
					aiController.cursor.SetActive(true);

			break;

			case Status.KICK :

				if ((animatorInfo.IsName("GKKickLow") && animatorInfo.normalizedTime < 0.6f) ||
				 (animatorInfo.IsName("GKKickHigh") && animatorInfo.normalizedTime < 0.8f))
				{
					transform.position += transform.TransformDirection (Vector3.forward) * Time.deltaTime * playerGK.agility / 3f;
				}

				// Clearing the timer here means the next DRIBBLE phase starts counting from zero.
				if (timeGoalClearnce != 0)
					timeGoalClearnce = 0;

			break;

			case Status.RECEIVE :

				transform.LookAt (ball.GetHorizontalPosition());

				// The keeper runs at half agility only while the ball is within 5 units; otherwise
				// he idles and waits.
				if (player.DistanceBall < 5f) {
					animator.SetInteger("RunSpeed", 2);
					transform.position += transform.TransformDirection (Vector3.forward) * Time.deltaTime * playerGK.agility / 2f;
				} else {
					animator.SetInteger("RunSpeed", 0);
					playerGK.AnimatorPlay("IdleG");
				}

			break;

			case Status.STEEL :

				// Once this side gains possession, the wait flag is cleared and the keeper drops
				// back to DEFAULT.
				if (aiController.OnOffence) {
					
					aiController.gameManager.OnWait = false;
					status = Status.DEFAULT;

				} else if (playerGK.waitBound <= 0) {

					transform.LookAt (ball.GetHorizontalPosition());

					// ボールに向かって走る (いる時)
					if (player.DistanceBall < 2f) {

						// Within 2 units of the ball he sprints at full agility.
						animator.SetInteger("RunSpeed", 3);
						playerGK.AnimatorPlay("RunFast");

						transform.position += transform.TransformDirection (Vector3.forward) * Time.deltaTime * playerGK.agility;

					// ボール前線で待機(いない時)
					} else {

						// When farther away he idles, backs toward his line, and shifts sideways
						// by a fixed 0.05 per frame, which is not scaled by deltaTime.
						if (!animatorInfo.IsName("IdleG")) {
							animator.SetInteger("RunSpeed", 0);
							playerGK.AnimatorPlay("IdleG");
						}

						// 後ろに下がる
						if (transform.position.x > player.initPosition.x * - player.fieldDirection - 0.5f)
							transform.position += Vector3.right * player.fieldDirection * 0.05f;

						// 前ゾーンか後ゾーンへ移動
						if (transform.position.z > ball.transform.position.z + 0.5f) {
							// Sideways tracking keeps him within 0.5 of the ball's z, but he only
							// moves while his z is inside about -1 to 1.
							if (transform.position.z > 0 - 1f)
								transform.position += Vector3.back  * 0.05f;
						} else if (transform.position.z < ball.transform.position.z - 0.5f) {
							if (transform.position.z < 0 + 1f)
								transform.position += Vector3.forward  * 0.05f;
						}
					}
				}

			break; 
		}
	}
}
