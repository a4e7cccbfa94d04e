using UnityEngine;
using UnityEngine.Events;
using AudienceNetwork;

namespace LormeTix.AdNetwork
{
    /// <summary>
    /// Audience Network version. Load state is tracked in flags that the load delegates set and the
    /// close delegates clear.
    /// </summary>
    public class AudienceNetworkController : AdNetworkController
    {
        InterstitialAd interstitialAdFAN;
        RewardedVideoAd rewardedVideoAdFAN;
        AdView bannerAdFAN;

        private bool isFANInterLoaded;
        private bool isFANRewardLoaded;
        private bool isFANBannerLoaded;

        UnityEvent onRewardedComplete;
        UnityEvent onRewardClose;
        UnityEvent onIntersitialClose;

        string FANIntersitial = string.Empty;
        string FANRewarded = string.Empty;
        string FANBanner = string.Empty;
        /// <summary>
        /// Only the placement IDs are kept. The app ID and native ID are logged and then dropped,
        /// so this must run before the Init methods.
        /// </summary>
        public override void SetAdIDs(string appid, string banner, string intersitial, string rewarded, string native)
        {
            FANIntersitial = intersitial;
            FANBanner = banner;
            FANRewarded = rewarded;

            Debug.Log(string.Format("fan: {0}-{1}-{2}-{3}-{4}",
                appid, banner, intersitial, rewarded, native));
        }

        public override void InitIntersitialAndRewarded()
        {
            // Registering the GameObject lets the SDK deliver its callbacks. The delegates are
            // assigned before LoadAd, so an early load still sets the flag.
            interstitialAdFAN = new InterstitialAd(FANIntersitial);
            interstitialAdFAN.Register(this.gameObject);

            // Set delegates to get notified on changes or when the user interacts with the ad.
            interstitialAdFAN.InterstitialAdDidLoad = delegate () {
                isFANInterLoaded = true;
            };
            // The flag is cleared before reloading, so ShowIntersitial refuses until the new ad
            // reports loaded.
            interstitialAdFAN.InterstitialAdDidClose = delegate () {
                isFANInterLoaded = false;
                interstitialAdFAN.LoadAd();
                if (onIntersitialClose != null)
                    onIntersitialClose.Invoke();
            };

            // Initiate the request to load the ad.
            interstitialAdFAN.LoadAd();

            rewardedVideoAdFAN = new RewardedVideoAd(FANRewarded);
            rewardedVideoAdFAN.Register(this.gameObject);

            // Set delegates to get notified on changes or when the user interacts with the ad.
            rewardedVideoAdFAN.RewardedVideoAdDidLoad = delegate () {
                isFANRewardLoaded = true;
            };
            // Same order as the interstitial close: clear the flag, reload, then notify the
            // caller.
            rewardedVideoAdFAN.RewardedVideoAdDidClose = delegate () {
                isFANRewardLoaded = false;
                rewardedVideoAdFAN.LoadAd();

                if (onRewardClose != null)
                    onRewardClose.Invoke();
            };
            // Completion has its own delegate. Dismissing the ad raises onRewardClose separately.
            rewardedVideoAdFAN.RewardedVideoAdComplete = delegate () {
                if (onRewardedComplete != null)
                    onRewardedComplete.Invoke();
            };

            // Initiate the request to load the ad.
            rewardedVideoAdFAN.LoadAd();
        }

        /// <summary>
        /// Calling this again disposes the previous banner before creating a new one, so only one
        /// view is kept.
        /// </summary>
        public override void InitBanner()
        {
            // Dispose of a previously created banner ad
            if (bannerAdFAN)
            {
                bannerAdFAN.Dispose();
            }

            // Create a banner's ad view with the banner placement ID.
            bannerAdFAN = new AdView(FANBanner, AdSize.BANNER_HEIGHT_50);

            // Register the ad view's GameObject to receive callbacks for its events.
            bannerAdFAN.Register(this.gameObject);

            // Handle the ad's loaded event.
            bannerAdFAN.AdViewDidLoad = delegate () {
                isFANBannerLoaded = true;

                ShowBanner();
            };

            // Initiate a request to load an ad.
            bannerAdFAN.LoadAd();
        }

        public override bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            onIntersitialClose = onCloseEvent;

            if (isFANInterLoaded)
            {
                interstitialAdFAN.Show();
                return true;
            }
            return false;
        }

        public override bool IsRewardedReady()
        {
            return isFANRewardLoaded;
        }

        public override bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            onRewardedComplete = onCompletedEvent;
            onRewardClose = onCloseEvent;

            if (isFANRewardLoaded)
            {
                rewardedVideoAdFAN.Show();
                return true;
            }
            return false;
        }

        public override bool ShowBanner()
        {
            if (isFANBannerLoaded)
            {
                bannerAdFAN.Show(AdPosition.BOTTOM);
                return true;
            }
            return false;
        }
    }
}
