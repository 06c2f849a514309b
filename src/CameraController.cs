using UnityEngine;

/// <summary>
/// Places the main camera: in play it follows the ball from the side, looking ahead toward the
/// goal that is attacked; pause, half time, result and league end use fixed views.
/// </summary>
public class CameraController : MonoBehaviour
{
	private Transform ball;
	private bool follow = true;
	private Vector3 offset = new Vector3(0, 14f, -22f);
	// How far ahead of the ball, along x, the camera looks.
	private float ahead = 5f;
	private Vector3 look;

	void Awake()
	{
		ball = GameObject.Find("Ball").transform;
	}

	void Update()
	{
		if (!follow)
			return;
		Vector3 b = ball.position;
		Vector3 target = new Vector3(Mathf.Clamp(b.x + ahead, -16f, 16f), 0, b.z * 0.5f);
		float k = 3f * Time.deltaTime;
		look = Vector3.Lerp(look, target, k);
		transform.position = Vector3.Lerp(transform.position, look + offset, k);
		transform.LookAt(look);
	}

	/// <summary>dir: the side on offence seen from the ally (1 ally, -1 enemy).</summary>
	public void SetOnOffence(int dir, bool isSecondHalf)
	{
		ahead = 5f * dir * (isSecondHalf ? -1 : 1);
	}

	public void SetNormalPosition(bool fromReplay = false)
	{
		follow = true;
		offset = new Vector3(0, 14f, -22f);
		// Out of a replay the view cuts straight back.
		if (fromReplay)
			transform.position = look + offset;
	}

	public void SetNextReplayPosition()
	{
		// A closer, lower view that keeps on the ball.
		follow = true;
		offset = new Vector3(0, 5f, -11f);
	}

	public void SetPausePosition()
	{
		fix(new Vector3(0, 30f, -28f), Vector3.zero);
	}

	public void SetHalfTimePosition(bool show)
	{
		if (show)
			fix(new Vector3(0, 8f, -20f), new Vector3(0, 2f, 0));
		else
			SetNormalPosition();
	}

	public void SetResultPosition()
	{
		// The ally's end poses stand near (-19, 0, -6).
		fix(new Vector3(-12f, 3f, -10f), new Vector3(-19f, 1f, -6f));
	}

	public void SetLeagueClearPosition()
	{
		fix(new Vector3(0.5f, 1.6f, -9f), new Vector3(0.5f, 1f, -3f));
	}

	void fix(Vector3 pos, Vector3 at)
	{
		follow = false;
		transform.position = pos;
		transform.LookAt(at);
	}
}
