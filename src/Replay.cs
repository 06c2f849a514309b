using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the ball and the ten players (0..4 the ally, 5..9 the enemy) each frame while
/// recording, and plays the last seconds back after a goal, then hands over to EndReplay.
/// </summary>
public class Replay : MonoBehaviour
{
	const int maxFrames = 300;
	class Frame
	{
		public Vector3 ball;
		public bool ballActive;
		public Vector3[] pos = new Vector3[10];
		public Quaternion[] rot = new Quaternion[10];
		public int[] state = new int[10];
		public float[] time = new float[10];
		public bool[] started = new bool[10];
	}

	private GameManage gameManager;
	private GameObject ball;
	private Rigidbody ballRb;
	private Transform[] players = new Transform[10];
	private Animator[] animators = new Animator[10];
	private bool[] started = new bool[10];
	private List<Frame> frames = new List<Frame>();
	private bool isRecording;
	private bool isReplaying;
	private int next;

	void Awake()
	{
		gameManager = GetComponent<GameManage>();
	}

	void Start()
	{
		ball = GameObject.Find("Ball");
		ballRb = ball.GetComponent<Rigidbody>();
		foreach (Player p in FindObjectsOfType<Player>()) {
			int i = p.MemberID + (p.IsEnemy ? 5 : 0);
			players[i] = p.transform;
			animators[i] = p.GetComponentInChildren<Animator>();
		}
	}

	void Update()
	{
		// A paused game (time scale 0) neither records nor plays on.
		if (Time.deltaTime <= 0)
			return;
		if (isRecording)
			record();
		else if (isReplaying)
			playFrame();
	}

	public void SetPlayTiming(int member)
	{
		started[member] = true;
	}

	public void StartRecord()
	{
		frames.Clear();
		isRecording = true;
	}

	public void StopRecord()
	{
		isRecording = false;
	}

	public void ResetRecord()
	{
		frames.Clear();
	}

	public void StartReplay()
	{
		isRecording = false;
		isReplaying = true;
		next = 0;
	}

	public void Skip()
	{
		if (isReplaying)
			finish();
	}

	void record()
	{
		Frame f = new Frame();
		f.ball = ball.transform.position;
		f.ballActive = ball.activeSelf;
		for (int i = 0; i < 10; i++) {
			f.pos[i] = players[i].position;
			f.rot[i] = players[i].rotation;
			AnimatorStateInfo info = animators[i].GetCurrentAnimatorStateInfo(0);
			f.state[i] = info.shortNameHash;
			f.time[i] = info.normalizedTime;
			f.started[i] = started[i];
			started[i] = false;
		}
		frames.Add(f);
		if (frames.Count > maxFrames)
			frames.RemoveAt(0);
	}

	void playFrame()
	{
		if (next >= frames.Count) {
			finish();
			return;
		}
		Frame f = frames[next];
		ball.SetActive(f.ballActive);
		ball.transform.position = f.ball;
		ballRb.velocity = Vector3.zero;
		for (int i = 0; i < 10; i++) {
			players[i].position = f.pos[i];
			players[i].rotation = f.rot[i];
			// The first frame sets every pose; later ones replay the animations started then.
			if (next == 0 || f.started[i])
				animators[i].Play(f.state[i], -1, f.time[i]);
		}
		next++;
	}

	void finish()
	{
		isReplaying = false;
		frames.Clear();
		gameManager.EndReplay();
	}
}
