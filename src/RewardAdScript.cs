using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps a rewarded ad loaded; watching it to the end doubles the coins of the game that just ended.
/// </summary>
public class RewardAdScript : MonoBehaviour {

	private RewardedAd rewardedAd;
	private GameManagerScript gameManager;

	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManagerScript> ();
		RequestRewardedAd ();
	}

	private void RequestRewardedAd () {
		string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

		rewardedAd = new RewardedAd (adUnitId);
		rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
		// Closing the ad loads the next one.
		rewardedAd.OnAdClosed += HandleRewardedAdClosed;
		rewardedAd.LoadAd (new AdRequest.Builder ().Build ());
	}

	public void ShowRewardedAd () {
		if (rewardedAd.IsLoaded ()) {
			rewardedAd.Show ();
		}
	}

	public void HandleUserEarnedReward (object sender, Reward args) {
		gameManager.DoubleCoins ();
	}

	public void HandleRewardedAdClosed (object sender, EventArgs args) {
		RequestRewardedAd ();
	}
}
