/*
 * Bobs the object up and down around its start position, 1/7 unit each way, with a random phase so
 * that copies move out of step.
 */
using UnityEngine;

public class YachtMove : MonoBehaviour {

	Vector3 defPos;
	float randomize;

	void Awake() {
		defPos = transform.position;
		randomize = Random.value * 360;
	}
	
	void Update () {
		transform.position = new Vector3(defPos.x, defPos.y + Mathf.Sin(Time.timeSinceLevelLoad * 2 + randomize) / 7, defPos.z);
	}
}
