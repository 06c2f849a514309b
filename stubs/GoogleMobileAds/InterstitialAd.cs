// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): no network, so LoadAd just marks the ad
// loaded and Show() closes it at once, raising OnAdClosed.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }	// no ads are served, test or not
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable 67	// never raised: with no network, loading cannot fail
		public event EventHandler<EventArgs> OnAdFailedToLoad;
#pragma warning restore 67
		bool loaded, destroyed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { if (!destroyed) loaded = true; }

		public void Show()
		{
			if (destroyed || !loaded) return;
			loaded = false;
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { destroyed = true; loaded = false; }
	}
}
