using UnityEngine;

/// <summary>
/// The match ball. The engine flies it (gravity, bounces, rolling); kicks only set its velocity.
/// It is hidden while a player carries it, so nothing here relies on its own Update running.
/// </summary>
public class Ball : MonoBehaviour
{
	const float gravity = 9.81f;

	[SerializeField]
	private GameObject targetMarker;
	private Rigidbody rb;
	private float radius;
	private float shownAt, kickedAt;

	void Awake()
	{
		rb = GetComponent<Rigidbody>();
		radius = GetComponent<SphereCollider>().radius;
	}

	void Update()
	{
		// The pass marker goes once the kicked ball has come to rest.
		if (targetMarker != null && targetMarker.activeSelf && kickedAt >= shownAt && Time.time > kickedAt + 0.5f && rb.velocity.magnitude < 0.5f)
			targetMarker.SetActive(false);
	}

	/// <summary>
	/// Passes, throws, corners and clearances: lands at to. More power flies faster, more up
	/// flies slower and so higher; a long ball gets some extra pace so that its arc stays sane.
	/// </summary>
	public void Kick(Vector3 from, Vector3 to, float power, float up)
	{
		from = place(from);
		to.y = Mathf.Max(to.y, radius);
		Vector3 flat = new Vector3(to.x - from.x, 0, to.z - from.z);
		float dist = flat.magnitude;
		float speed = Mathf.Clamp(power * 0.3f - up * 0.3f + dist * 0.3f, 6f, 20f);
		// A short push does not need full pace.
		speed = Mathf.Min(speed, 5f + dist * 1.5f);
		float t = dist / speed;
		Vector3 v = flat.normalized * speed;
		// The engine adds gravity before it moves, which costs g * dt / 2 of vertical speed.
		v.y = t > 0 ? (to.y - from.y) / t + gravity * (t + Time.deltaTime) / 2f : 0;
		rb.velocity = v;
	}

	/// <summary>Shots: reach to after time seconds and fly on; up adds a little lift.</summary>
	public void KickToGoal(Vector3 from, Vector3 to, float time, float up)
	{
		Vector3 v = (to - place(from)) / time;
		v.y += gravity * (time + Time.deltaTime) / 2f + up * 0.5f;
		rb.velocity = v;
	}

	public void Stop(Vector3 pos)
	{
		place(pos);
		hideMarker();
	}

	public void ResetBall()
	{
		gameObject.SetActive(true);
		rb.velocity = Vector3.zero;
		hideMarker();
	}

	/// <summary>The keeper's parry: direction is his fieldDirection, so away from his own goal.</summary>
	public void Bound(int direction)
	{
		rb.velocity = new Vector3(direction * Random.Range(4f, 7f), Random.Range(2f, 4f), Random.Range(-4f, 4f));
	}

	public Vector3 GetHorizontalPosition()
	{
		Vector3 p = transform.position;
		return new Vector3(p.x, 0, p.z);
	}

	public void SetHorizontalPosition(Vector3 pos)
	{
		transform.position = new Vector3(pos.x, radius, pos.z);
		rb.velocity = Vector3.zero;
	}

	public Vector3 GetNextPosition(float t)
	{
		Vector3 v = rb.velocity;
		return GetHorizontalPosition() + new Vector3(v.x, 0, v.z) * t;
	}

	public Vector3 GetVelocity()
	{
		return rb.velocity;
	}

	public float GetVelocityMagnitude()
	{
		return rb.velocity.magnitude;
	}

	public void SetTargetPosition(Vector3 t)
	{
		if (targetMarker == null)
			return;
		targetMarker.transform.position = new Vector3(t.x, 0.01f, t.z);
		targetMarker.SetActive(true);
		shownAt = Time.time;
	}

	Vector3 place(Vector3 pos)
	{
		kickedAt = Time.time;
		gameObject.SetActive(true);
		transform.position = new Vector3(pos.x, Mathf.Max(pos.y, radius), pos.z);
		rb.velocity = Vector3.zero;
		return transform.position;
	}

	void hideMarker()
	{
		if (targetMarker != null)
			targetMarker.SetActive(false);
	}
}
