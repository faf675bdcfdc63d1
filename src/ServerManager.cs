using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Holds the interstitial and the rewarded video. A closed interstitial loads the next one; a
/// loaded rewarded video shows the free-crystal button. Its reward continues a lost run (the game
/// is paused at 0 time scale) or, in the menu, adds freeCrystal crystals.
/// </summary>
public class ServerManager : MonoBehaviour
{
	public static ServerManager instance;

	public string interstitialId;
	public string rewardBasedVideoId;
	public int freeCrystal = 100;

	public InterstitialAd interstitial;
	public RewardBasedVideoAd rewardBasedVideo;

	void Awake()
	{
		instance = this;
		interstitial = new InterstitialAd(interstitialId);
		interstitial.OnAdClosed += HandleInterstitialClosed;
		rewardBasedVideo = new RewardBasedVideoAd();
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
	}

	public void RequestInterstitial()
	{
		interstitial.LoadAd(new AdRequest());
	}

	public void RequestRewardBasedVideo()
	{
		rewardBasedVideo.LoadAd(new AdRequest(), rewardBasedVideoId);
	}

	void HandleInterstitialClosed(object sender, EventArgs args)
	{
		RequestInterstitial();
	}

	void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		UIMenu.instance.buttonVideo.SetActive(true);
	}

	void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		if (Time.timeScale == 0)
		{
			GetComponent<VideoContinue>().FinishVideo();
		}
		else
		{
			PlayerSave.SetInt("Crystal", PlayerSave.GetInt("Crystal") + freeCrystal);
			UIMenu.GetCrystal();
			PlayerSaveFile.SaveFile();
		}
	}
}
