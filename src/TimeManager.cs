/*
 * Runs the match clock on a Text: three real seconds make one displayed minute. At minute 20 in
 * the first half or minute 40 in the second, the clock pauses and sets OnAdditionalTime. Restart
 * moves the start time forward by the paused time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeManager : MonoBehaviour {

	GameManage gameManager;

	bool onTime; 

	public bool OnAdditionalTime = false;

	float startSec;
	float pauseStartSec;

	Text timerUI;
	float nowSec;
	int min;
	int sec;
	string[] ems = new string[10] {"０","１","２","３","４","５","６","７","８","９"};

	void Awake () {
		timerUI = GetComponent<Text>();
		gameManager = GameObject.Find("MainGameManager").GetComponent<GameManage>();
	}
	
	void Update () {
		if (!onTime) return;

		nowSec = Time.time - startSec;

		// For example, 7.5 seconds gives minute 2 and second floor(1.5*20) = 30, shown as "02 :
		// 30" in full-width digits.
		min = Mathf.FloorToInt(nowSec / 3);
		sec = Mathf.FloorToInt((nowSec % 3) * 20);

		timerUI.text = intToEm(min) + " : " + intToEm(sec);

		if (min == 20 && !gameManager.IsSecondHalf && !OnAdditionalTime) {
			Pause();
			OnAdditionalTime = true;
		}
		else if (min == 40 && gameManager.IsSecondHalf && !OnAdditionalTime) {
			Pause();
			OnAdditionalTime = true;
		}
	}

	public float GetStartSec() {
		return startSec;
	}

	public void StartTimer() {
		startSec = Time.time;
		onTime = true;
	}

	public void Pause() {
		if (!onTime) return;

		onTime = false;
		pauseStartSec = Time.time;
	}

	public void Restart() {
		if (onTime) return;

		OnAdditionalTime = false;

		onTime = true;
		// Moving the start forward by the pause length keeps paused time out of the elapsed time.
		startSec += Time.time - pauseStartSec;

		Debug.Log("restart:" + pauseStartSec);
	}

	public float GetOnPauseTime() {
		return Time.time - pauseStartSec;
	}

	/// <summary>
	/// Covers 0 to 99: a tens digit outside 0 to 9 matches no glyph and stays the zero glyph.
	/// </summary>
	string intToEm(int num) {
		int n10 = Mathf.FloorToInt(num / 10);
		int n1 = num % 10;

		string em10 = ems[0];
		string em1 = ems[0];
		for (int i=0; i < 10; i++) {
			if (n10 == i) em10 = ems[i];
			if (n1 == i) em1 = ems[i];
		}

		return em10 + em1;
	}
}
