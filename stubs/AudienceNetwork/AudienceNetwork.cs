// Stand-in for the Audience Network SDK (ads are not rebuilt): an ad loads when its placement ID is set, "shows" by logging and is watched to the end.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { BOTTOM }

    /// <summary>What the three kinds of ad share: the placement, the load state, Register and Dispose.</summary>
    public class AdBase
    {
        protected readonly string id;
        protected bool loaded;
        bool disposed;

        protected AdBase(string placementId) { id = placementId; }

        public void Register(GameObject gameObject) { }
        public void Dispose() { disposed = true; loaded = false; }

        /// <summary>Loads when the placement ID is set and the ad is not disposed, then raises the load delegate.</summary>
        protected void Load(Action didLoad)
        {
            if (disposed || string.IsNullOrEmpty(id)) return;
            loaded = true;
            didLoad?.Invoke();
        }

        /// <summary>A loaded ad is shown once: logged, then the given delegates are raised in order.</summary>
        protected void Play(string kind, params Action[] after)
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[fan] " + kind + " shown: " + id);
            foreach (Action a in after) a?.Invoke();
        }

        public static implicit operator bool(AdBase ad) { return !(ad is null) && !ad.disposed; }
    }

    public class InterstitialAd : AdBase
    {
        public Action InterstitialAdDidLoad;
        public Action InterstitialAdDidClose;

        public InterstitialAd(string placementId) : base(placementId) { }

        public void LoadAd() { Load(InterstitialAdDidLoad); }
        public void Show() { Play("interstitial", InterstitialAdDidClose); }
    }

    public class RewardedVideoAd : AdBase
    {
        public Action RewardedVideoAdDidLoad;
        public Action RewardedVideoAdComplete;
        public Action RewardedVideoAdDidClose;

        public RewardedVideoAd(string placementId) : base(placementId) { }

        public void LoadAd() { Load(RewardedVideoAdDidLoad); }
        public void Show() { Play("rewarded video", RewardedVideoAdComplete, RewardedVideoAdDidClose); }
    }

    public class AdView : AdBase
    {
        public Action AdViewDidLoad;

        public AdView(string placementId, AdSize size) : base(placementId) { }

        public void LoadAd() { Load(AdViewDidLoad); }
        public void Show(AdPosition position) { if (loaded) Debug.Log("[fan] banner shown: " + id); }
    }
}
