/*
 * Orbits the object about the point (0,10,0), along its own forward axis, at 5 degrees per second.
 */
using UnityEngine;

public class TubeRoll : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
		transform.RotateAround(new Vector3(0,10,0), transform.forward, 5 * Time.deltaTime);
	}
}
