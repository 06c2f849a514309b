/*
 * Watches a goal's trigger volume and reports a goal to the manager, named after the parent goal
 * object, while the ball or a dribbling or kicking player is inside during active play. It also
 * slows a fast ball on every physics step this holds.
 */
using UnityEngine;

public class GoalTrigger : MonoBehaviour {

	private GameManage		gameManager;
	private Animator		animator;
	private Goal			parentGoal;
	[SerializeField]
	private Rigidbody		ballRg;
	// Use this for initialization
	void Awake() {
		gameManager = GameObject.Find("MainGameManager").GetComponent<GameManage>();
		parentGoal = transform.parent.GetComponent<Goal>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnTriggerStay(Collider other) {
		// Players count only while dribbling or kicking, and a player whose MemberID is 4 never
		// counts.
		if(other.gameObject.name != "Ball" && other.gameObject.tag != "Player") {
			return;
		}
		if(other.gameObject.tag == "Player" &&
			( other.gameObject.GetComponent<PlayerStatus>().status != PlayerStatus.Status.DRIBBLE &&
			  other.gameObject.GetComponent<PlayerStatus>().status != PlayerStatus.Status.KICK ) ) {
			return;
		}
		if(other.gameObject.tag == "Player" && other.gameObject.GetComponent<Player>().MemberID == 4) {
			return;
		}
		// This slows the serialized ball, not the collider inside, so a qualifying player also
		// damps it. A horizontal x speed of 9 becomes 6, and y is kept.
		if(ballRg.velocity.magnitude > 7f) {
			ballRg.velocity = new Vector3(ballRg.velocity.x / 1.5f, ballRg.velocity.y, ballRg.velocity.z / 1.5f);
		}

		// Goals register only in ONGAME, CORNER and KICKOFF. Since this runs on every stay step,
		// Goal may be called repeatedly until the state changes.
		if((gameManager.state == GameManage.State.ONGAME || gameManager.state == GameManage.State.CORNER ||
		   gameManager.state == GameManage.State.KICKOFF)) {
			Debug.Log("goalTrigger : " + other.name);
			gameManager.Goal(parentGoal.gameObject.name);
		}
	}
}
