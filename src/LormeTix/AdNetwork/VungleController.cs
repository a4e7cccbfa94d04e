using UnityEngine;
using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
    /// <summary>
    /// Vungle version. Every ad is a placement of one app, and a played placement is loaded again as
    /// soon as it closes, so the next one starts loading right away.
    /// </summary>
    public class VungleController : AdNetworkController
    {
        UnityEvent onRewardedComplete;
        UnityEvent onRewardClose;
        UnityEvent onIntersitialClose;

        string vungleAppID = string.Empty;
        string vungleBanner = string.Empty;
        string vungleIntersitial = string.Empty;
        string vungleRewarded = string.Empty;

        /// <summary>
        /// Only stores the IDs. Nothing is loaded until the Init methods run, so this must be called
        /// first. The native ID is logged but not kept.
        /// </summary>
        public override void SetAdIDs(string appid, string banner, string intersitial, string rewarded, string native)
        {
            vungleAppID = appid;
            vungleBanner = banner;
            vungleIntersitial = intersitial;
            vungleRewarded = rewarded;

            Debug.Log(string.Format("vungle: {0}-{1}-{2}-{3}-{4}",
                appid, banner, intersitial, rewarded, native));
        }

        /// <summary>
        /// The SDK is initialised with the app ID before the placements load. The finish handler is
        /// attached before the first load.
        /// </summary>
        public override void InitIntersitialAndRewarded()
        {
            Vungle.Init(vungleAppID);
            Vungle.AdFinished += Vungle_AdFinished;

            Vungle.LoadAd(vungleIntersitial);
            Vungle.LoadAd(vungleRewarded);
        }

        /// <summary>
        /// Loads the banner placement and shows it once it is available, as the other banners show
        /// themselves when loaded.
        /// </summary>
        public override void InitBanner()
        {
            Vungle.LoadAd(vungleBanner);
            ShowBanner();
        }

        /// <summary>
        /// The close callback is stored even when nothing is shown, and it replaces any earlier
        /// one.
        /// </summary>
        public override bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            onIntersitialClose = onCloseEvent;

            if (Vungle.IsAdvertAvailable(vungleIntersitial))
            {
                Vungle.PlayAd(vungleIntersitial);
                return true;
            }
            return false;
        }

        public override bool IsRewardedReady()
        {
            return Vungle.IsAdvertAvailable(vungleRewarded);
        }

        /// <summary>
        /// Both callbacks are stored before the readiness check, so a call that returns false still
        /// replaces the previous ones.
        /// </summary>
        public override bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            onRewardedComplete = onCompletedEvent;
            onRewardClose = onCloseEvent;

            if (IsRewardedReady())
            {
                Vungle.PlayAd(vungleRewarded);
                return true;
            }
            return false;
        }

        public override bool ShowBanner()
        {
            if (Vungle.IsAdvertAvailable(vungleBanner))
            {
                Vungle.ShowBanner(vungleBanner);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The played placement is loaded again before the caller's callbacks run. A rewarded view
        /// watched to the end raises the completion callback before the close callback.
        /// </summary>
        void Vungle_AdFinished(string placementID, bool completed)
        {
            Vungle.LoadAd(placementID);

            if (placementID == vungleRewarded)
            {
                if (completed && onRewardedComplete != null)
                    onRewardedComplete.Invoke();

                if (onRewardClose != null)
                    onRewardClose.Invoke();
            }
            else if (placementID == vungleIntersitial)
            {
                if (onIntersitialClose != null)
                    onIntersitialClose.Invoke();
            }
        }
    }
}
