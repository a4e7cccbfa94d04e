/*
 * Puts the Google Mobile Ads API behind the AdNetworkController calls. SetAdIDs must run before
 * the Init methods, because those methods read the stored IDs. InitIntersitialAndRewarded
 * initializes the SDK and starts loading one interstitial and one rewarded video. InitBanner loads
 * a bottom smart banner that shows itself once it loads. The Show calls store the caller's
 * UnityEvents in fields that the SDK's reward and close handlers invoke later, and each close
 * handler starts loading the next ad.
 */
using UnityEngine;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using System;

namespace LormeTix.AdNetwork
{
    public class AdmobController : AdNetworkController
    {
        BannerView bannerView;
        InterstitialAd interstitialAd;
        RewardBasedVideoAd rewardBasedVideo;
        /// <summary>
        /// These hold the events from the latest Show call, so a newer call replaces them before
        /// the SDK fires.
        /// </summary>
        UnityEvent onRewardedComplete;
        UnityEvent onRewardClose;
        UnityEvent onIntersitialClose;

        string appID = string.Empty;
        string bannerID = string.Empty;
        string intersitialID = string.Empty;
        string rewardedID = string.Empty;

        public override void SetAdIDs(string appid, string banner, string intersitial, string rewarded, string native)
        {
            appID = appid;
            bannerID = banner;
            intersitialID = intersitial;
            rewardedID = rewarded;

            Debug.Log(string.Format("admob: {0}-{1}-{2}-{3}-{4}",
                appid, banner, intersitial, rewarded, native));
        }

        public override void InitIntersitialAndRewarded()
        {
            MobileAds.Initialize(appID);
            AdmobRequestInterstitial();

            // The rewarded ad is a shared SDK instance. Its reward and close handlers are attached
            // before the first load.
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
            AdmobRequestRewardBasedVideo();
        }

        public override void InitBanner()
        {
            AdmobRequestBanner();
        }

        public override bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            // The close event is stored even when no ad is loaded, and it replaces any earlier
            // one.
            onIntersitialClose = onCloseEvent;

            if (interstitialAd != null && interstitialAd.IsLoaded())
            {
                interstitialAd.Show();
                return true;
            }
            return false;
        }

        public override bool IsRewardedReady()
        {
            return rewardBasedVideo != null && rewardBasedVideo.IsLoaded();
        }

        public override bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            onRewardedComplete = onCompletedEvent;
            onRewardClose = onCloseEvent;

            if (IsRewardedReady())
            {
                rewardBasedVideo.Show();
                return true;
            }
            return false;
        }

        public override bool ShowBanner()
        {
            if (bannerView != null)
            {
                bannerView.Show();
                return true;
            }
            return false;
        }

        void AdmobRequestBanner()
        {
            // The banner is anchored to the bottom and is not shown here; its load handler shows
            // it.
            bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);

            AdRequest request = new AdRequest.Builder().Build();

            bannerView.OnAdLoaded += BannerView_OnAdLoaded;

            this.bannerView.LoadAd(request);
        }

        /// <summary>
        /// Showing the banner on load means InitBanner alone is enough to display it.
        /// </summary>
        void BannerView_OnAdLoaded(object sender, EventArgs e)
        {
            ShowBanner();
        }

        void AdmobRequestInterstitial()
        {
            // A new ad object is made for every request, and its close handler is attached before
            // it loads.
            this.interstitialAd = new InterstitialAd(intersitialID);
            this.interstitialAd.OnAdClosed += InterstitialAd_OnAdClosed;

            AdRequest request = new AdRequest.Builder().Build();

            this.interstitialAd.LoadAd(request);
        }

        /// <summary>
        /// The shown ad is destroyed and a new request starts before the caller's event runs. A
        /// ShowIntersitial call made from that event therefore returns false until the new ad
        /// loads.
        /// </summary>
        void InterstitialAd_OnAdClosed(object sender, EventArgs e)
        {
            interstitialAd.Destroy();
            AdmobRequestInterstitial();

            if (onIntersitialClose != null)
                onIntersitialClose.Invoke();
        }

        /// <summary>
        /// This reloads the shared rewarded instance with the stored rewarded ID, both at init and
        /// after every close.
        /// </summary>
        void AdmobRequestRewardBasedVideo()
        {
            AdRequest request = new AdRequest.Builder().Build();
            this.rewardBasedVideo.LoadAd(request, rewardedID);
        }

        /// <summary>
        /// Only the completion event is raised here; the close event comes from
        /// RewardBasedVideo_OnAdClosed.
        /// </summary>
        public void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            if (onRewardedComplete != null)
                onRewardedComplete.Invoke();
        }

        private void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
        {
            AdmobRequestRewardBasedVideo();

            if (onRewardClose != null)
                onRewardClose.Invoke();
        }
    }
}
