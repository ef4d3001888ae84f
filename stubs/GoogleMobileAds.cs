// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): a banner and a rewarded ad, with no network and no
// ads. Each prints what it does; showing a loaded rewarded ad counts as watched to the end: the reward, then
// closed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request) => Engine.Say("banner " + adUnitId + " loaded");
        public void Show() => Engine.Say("banner " + adUnitId + " shown");
        public void Hide() => Engine.Say("banner " + adUnitId + " hidden");
        public void Destroy() => Engine.Say("banner " + adUnitId + " destroyed");
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class RewardedAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public RewardedAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Engine.Say("rewarded ad " + adUnitId + " loaded");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Say("rewarded ad " + adUnitId + " watched to the end");
            OnUserEarnedReward?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
