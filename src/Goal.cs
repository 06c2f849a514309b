/*
 * Holds a goal's eleven named aim points and measures how far a dribbler's heading is from the
 * line running from the goal to the ball, in degrees.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
	private	float				passAngle;
	/// <summary>
	/// Indices 0–10 map to the child paths filled in Awake, and GetShootPoint accepts only that
	/// range.
	/// </summary>
	private Transform[]			points = new Transform[11];

	// Use this for initialization
	void Awake () {
		points[0] = transform.FindChild("Points/Point_C");
		points[1] = transform.FindChild("Points/Point_CU");
		points[2] = transform.FindChild("Points/Point_CD");
		points[3] = transform.FindChild("Points/Point_R");
		points[4] = transform.FindChild("Points/Point_L");
		points[5] = transform.FindChild("Points/Point_RD");
		points[6] = transform.FindChild("Points/Point_LD");
		points[7] = transform.FindChild("Points/Point_RU");
		points[8] = transform.FindChild("Points/Point_LU");
		points[9] = transform.FindChild("Points/Point_RR");
		points[10] = transform.FindChild("Points/Point_LL");
	}

	public	Vector3	GetPosition() {
		return transform.position;
	}

	public	Transform	GetShootPoint( int ind ) {
		Debug.Log("ShootTarget:" + ind);
		return points[ind];
	}

	public	float GetShootAngle( float dribblerAngle, Vector3 ballPos ) {
		Vector3	dirVec = ballPos - transform.position;
		Debug.Log("dirVec : " + dirVec);
		// Vector3.Angle gives 0–180 from +Z. When the ball lies on the goal's -x side the angle is
		// mirrored to 180–360, which makes it a full bearing.
		passAngle = Vector3.Angle(Vector3.forward, dirVec);
		if( transform.position.x > ballPos.x ) {
			passAngle = 360f-passAngle;
		}
		
		float abs = Mathf.Abs( dribblerAngle-passAngle );
		// The difference wraps to the shorter way round: a heading of 350 against 10 gives 340,
		// which becomes 20.
		if(abs > 180f) {
			abs = 360f - abs;
		}
		return abs;
	}
}
