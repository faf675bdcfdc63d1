// Stand-in for the mobile ad SDK (GoogleMobileAds.Api), not the SDK: no ad network is asked.
// LoadAd makes the ad ready; Show shows it once as a printed line and closes it, and a rewarded
// video raises its reward before it closes.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest { }

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	public class Ad
	{
		readonly string kind;
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;

		protected Ad(string kind) { this.kind = kind; }

		protected void Load()
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("Ad shown: " + kind);
			Shown();
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void Shown() { }
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) : base("interstitial") { }
		public void LoadAd(AdRequest request) => Load();
	}

	public class RewardBasedVideoAd : Ad
	{
		public event EventHandler<Reward> OnAdRewarded;

		public RewardBasedVideoAd() : base("rewarded video") { }
		public void LoadAd(AdRequest request, string adUnitId) => Load();
		protected override void Shown() => OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
	}
}
