using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerStatus : MonoBehaviour {

	public enum Status { DEFAULT, OFFENCE, DEFENCE, STEEL, DRIBBLE, RECEIVE, KICK, THROW, CORNER, LOSTBALL, CATCHING, SPECIAL, REPLAY, RESULT }

	public Status status;
	public AnimatorStateInfo animatorInfo;
	public float inertialTime;
	public bool pauseThrow;

	protected Player player;
	protected AIController aiController;
	protected Animator animator;
	protected Ball ball;

	private Transform ownGoal;
	private Status lastStatus;
	private bool standing;

	protected virtual void Awake () {

		player = GetComponent<Player>();
		aiController = GetComponentInParent<AIController>();
		ball = GameObject.Find("Ball").GetComponent<Ball>();
		animator = GetComponentInChildren<Animator>();
	}

	protected virtual void Update () {

		if (aiController == null || aiController.gameManager.state == GameManage.State.PAUSE)
			return;

		if (aiController.gameManager.state == GameManage.State.REPLAY)
			return;

		if (animator == null) {

			animator = GetComponentInChildren<Animator>();

			if (animator == null)
				return;
		}

		animatorInfo = animator.GetCurrentAnimatorStateInfo(0);

		// Player.RunTo* set the run animation on a status change
		if (status != lastStatus) {
			lastStatus = status;
			standing = false;
			if (status == Status.DRIBBLE && !player.IsEnemy)
				aiController.cursor.transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
		}

		if (inertialTime > 0)
			inertialTime -= Time.deltaTime;

		Vector3 ballPos = ball.GetHorizontalPosition();

		switch (status) {
			case Status.DEFAULT :
				Stand(ballPos);
			break;

			case Status.OFFENCE :
				RunTo(player.offencePosition, player.speed, 0.5f);
			break;

			case Status.DEFENCE :
				// on the line from the own goal to the ball: forwards press higher, each keeps his lane
				Vector3 g = ownGoal.position;
				float k = Mathf.Clamp(1f - Mathf.Abs(player.initPosition.x) / 20f, 0.25f, 0.85f);
				Vector3 spot = Vector3.Lerp(new Vector3(g.x, 0, g.z), ballPos, k);
				spot.z = Mathf.Clamp(spot.z + player.initPosition.z * (1f - k), -12f, 12f);
				RunTo(spot, player.speed, 0.5f);
			break;

			case Status.STEEL :
				Vector3 stick = Stick();
				if (aiController.gameManager.OnWait) {
					Stand(ballPos);
				} else if (animatorInfo.IsName("Sliding") && animatorInfo.normalizedTime < 1f) {
					if (animatorInfo.normalizedTime < 0.5f)
						Step(transform.forward, player.speed * 2f);
				} else if (inertialTime > 0) {
					Step(transform.forward, player.speed);
				} else if (!player.IsEnemy && aiController.mainPlayer == player && stick != Vector3.zero) {
					lookAtLerp(transform.position + stick);
					Step(stick, player.speed);
				} else {
					RunTo(ballPos, player.speed, 0.3f);
				}
			break;

			case Status.DRIBBLE :
				if (player.IsEnemy) {
					Vector3 to = player.goal.transform.position - transform.position;
					to.y = 0;
					lookAtLerp(player.goal.transform.position);
					if (to != Vector3.zero)
						aiController.cursor.transform.rotation = Quaternion.LookRotation(to);
				} else {
					Vector3 s = Stick();
					if (s != Vector3.zero && Vector3.Angle(s, transform.forward) > 90f)
						aiController.gameManager.DribbleTurn(0.5f);
					RotateByJoystick(false);
					RotateOnDribble(false);
				}
				// the ally's dribbler stands on the ball while the stick is let go
				if (player.IsEnemy || Stick() != Vector3.zero)
					Step(transform.forward, player.speed);
				else
					Stand(transform.position + transform.forward);
				ball.SetHorizontalPosition(transform.position + transform.forward * 0.6f);
			break;

			case Status.RECEIVE :
				// waits at the receive point while the ball comes his way; one that has passed him or
				// come to rest he goes for, as without a receive point
				GameManage gm = aiController.gameManager;
				Vector3 v = ball.GetVelocity();
				bool coming = Vector3.Dot(new Vector3(v.x, 0, v.z), transform.position - ballPos) > 0;
				RunTo(gm.OnPointReceive && coming ? gm.ReceivePoint : ball.GetNextPosition(player.DistanceBall / 15f), player.speed * 1.2f, 0.3f);
			break;

			case Status.THROW :
			case Status.CORNER :
				if (!player.IsEnemy && (status == Status.CORNER || pauseThrow))
					RotateByJoystick(true);
				// the thrower holds the ball up until Throw lets the clip go on
				animator.speed = pauseThrow ? 0f : 1f;
			break;

			case Status.KICK :
				lookAtLerp(player.lookTarget);
			break;
		}
	}

	// remembers the goal this player defends (player.goal is the one it attacks)
	public void SetGoal () {

		ownGoal = GameObject.Find(player.fieldDirection == 1 ? "GoalB" : "GoalF").transform;
	}

	// stick (h, v) is the world direction (h, 0, v); zero when not held
	private Vector3 Stick () {

		Vector3 s = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), 0, CrossPlatformInputManager.GetAxis("Vertical"));
		return s.magnitude > 0.2f ? s.normalized : Vector3.zero;
	}

	public void RotateByJoystick (bool rotatePlayer = true) {

		Vector3 s = Stick();
		if (s == Vector3.zero)
			return;

		Quaternion q = Quaternion.LookRotation(s);
		aiController.cursor.transform.rotation = q;
		if (rotatePlayer)
			transform.rotation = q;
	}

	// turns the dribbler to the cursor yaw, the kick direction
	public void RotateOnDribble (bool immediate) {

		Quaternion q = Quaternion.Euler(0, aiController.cursor.transform.eulerAngles.y, 0);
		transform.rotation = immediate ? q : Quaternion.Slerp(transform.rotation, q, 10f * Time.deltaTime);
	}

	public void SetInertial (float t) {

		inertialTime = t;
	}

	public float GetNormalizedTime () {

		return animatorInfo.normalizedTime;
	}

	public void lookAtLerp (Vector3 target) {

		Vector3 d = target - transform.position;
		d.y = 0;
		if (d.sqrMagnitude < 0.0001f)
			return;

		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(d), 10f * Time.deltaTime);
	}

	private void Stand (Vector3 face) {

		if (!standing) {
			animator.SetInteger("RunSpeed", 0);
			standing = true;
		}
		lookAtLerp(face);
	}

	// moves along dir; beyond a line the line triggers call a dribbler out
	private void Step (Vector3 dir, float spd) {

		if (standing) {
			animator.SetInteger("RunSpeed", 2);
			standing = false;
		}
		dir.y = 0;
		transform.position += dir.normalized * spd * Time.deltaTime;
	}

	// runs to target; within near it stands facing the ball
	private void RunTo (Vector3 target, float spd, float near) {

		target.y = 0;
		Vector3 d = target - transform.position;
		d.y = 0;
		if (d.magnitude < near) {
			Stand(ball.GetHorizontalPosition());
			return;
		}
		lookAtLerp(target);
		Step(d, spd);
	}
}
