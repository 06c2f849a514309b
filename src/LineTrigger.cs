/*
 * Reports the ball, or a dribbling player other than MemberID 4, inside a line trigger to the
 * manager. The object's own name chooses between a side-line and a corner-line out.
 */
using UnityEngine;

public class LineTrigger : MonoBehaviour {

	private GameManage		gameManager;
	
	// Use this for initialization
	void Awake() {
		gameManager = GameObject.Find("MainGameManager").GetComponent<GameManage>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnTriggerStay(Collider other) {
		if(other.gameObject.name != "Ball" && other.gameObject.tag != "Player") {
			return;
		}
		if(other.gameObject.tag == "Player" && other.gameObject.GetComponent<PlayerStatus>().status != PlayerStatus.Status.DRIBBLE) {
			return;
		}
		if(other.gameObject.tag == "Player" && other.gameObject.GetComponent<Player>().MemberID == 4) {
			return;
		}

		// A trigger with any other name reports nothing.
		if(this.name == "SideLine") {
			gameManager.OutLineSide();
		} else if(this.name == "CornerLine") {
			gameManager.OutLineCorner();
		}
	}
}
