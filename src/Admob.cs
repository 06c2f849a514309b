/*
 * Loads an interstitial ad on start and shows it on request. Closing the ad and failing to load it
 * both lead to HandleAdClosed, which flags the ad as closed and runs the pending actionEndAd once.
 * The next RequestInterstitial destroys a flagged ad before creating a new one.
 */
using UnityEngine;
using System;

public class Admob : MonoBehaviour {

	public Action actionEndAd;//広告終了後の処理

	private GoogleMobileAds.Api.InterstitialAd _interstitial;

	public string testDeviceAndroid = "YOUR_ANDROID_TEST_DEVICE_ID";
	public string testDeviceIos = "YOUR_IOS_TEST_DEVICE_ID";

	private bool is_close_interstitial;

	// Use this for initialization
	void Start () {
		RequestInterstitial ();
	}

	//広告を読みこむ
	public void RequestInterstitial()
	{
		string unitId;

		unitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

		//すでに読み込んでいた場合は破棄
		if (is_close_interstitial) {
			// Only an ad flagged by HandleAdClosed is destroyed; a second request before any close
			// or failure replaces _interstitial without destroying the previous ad.
			this._interstitial.Destroy();
		}

		this._interstitial = new GoogleMobileAds.Api.InterstitialAd (unitId);

		var request = new GoogleMobileAds.Api.AdRequest.Builder ().AddTestDevice(testDeviceAndroid).Build ();

		//表示が閉じたとき、ロードに失敗したときの処理
		this._interstitial.OnAdClosed += HandleAdClosed;
		// Load failure shares the close handler, so actionEndAd still runs when no ad could be
		// loaded.
		this._interstitial.OnAdFailedToLoad += HandleAdClosed;

		//読み込み
		this._interstitial.LoadAd (request);

		is_close_interstitial = false;
	}

	private void HandleAdClosed(object sender, System.EventArgs e)
	{
		is_close_interstitial = true;

		if (actionEndAd != null) {
			actionEndAd ();
			// Cleared after one call, so each assigned action runs at most once even if the
			// handler fires again.
			actionEndAd = null;
		}
	}

	//広告を表示
	public void show()
	{
		//読み込んである広告を表示
		this._interstitial.Show ();
	}
}
