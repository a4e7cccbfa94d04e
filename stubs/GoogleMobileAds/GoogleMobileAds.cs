// Stand-in for the Google Mobile Ads SDK (ads are not rebuilt): an ad loads when its unit ID is set, "shows" by logging and is watched to the end.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }

    public class BannerView
    {
        readonly string id;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { id = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(id)) return;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { if (loaded) Debug.Log("[admob] banner shown: " + id); }
    }

    public class InterstitialAd
    {
        readonly string id;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { id = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = !string.IsNullOrEmpty(id); }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[admob] interstitial shown: " + id);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Releases the ad: it is no longer loaded and raises no more events.</summary>
        public void Destroy() { loaded = false; OnAdClosed = null; }
    }

    /// <summary>One shared instance; a shown video must be loaded again.</summary>
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        string id;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>The engine's reset: a fresh app has a fresh instance.</summary>
        internal static void Reset() { Instance = new RewardBasedVideoAd(); }

        public void LoadAd(AdRequest request, string adUnitId) { id = adUnitId; }
        public bool IsLoaded() { return !string.IsNullOrEmpty(id); }

        public void Show()
        {
            if (!IsLoaded()) return;
            Debug.Log("[admob] rewarded video shown: " + id);
            id = null;
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
