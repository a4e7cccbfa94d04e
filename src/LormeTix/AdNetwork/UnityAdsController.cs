/*
 * Drives Unity Ads through the static Advertisement API with fixed placement names: "video" for
 * interstitials, "rewardedVideo" for rewarded ads, and "banner". Of the IDs passed to SetAdIDs,
 * only the game ID is used. InitIntersitialAndRewarded initializes the SDK. Each Show method first
 * checks that its placement is ready and returns false if it is not. The caller's events are
 * stored in fields and invoked from the result callback of each show.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;

namespace LormeTix.AdNetwork
{
    public class UnityAdsController : AdNetworkController
    {
        UnityEvent onRewardedComplete;
        UnityEvent onRewardClose;
        UnityEvent onIntersitialClose;

        string unityGameID = string.Empty;
        public override void SetAdIDs(string appid, string banner, string intersitial, string rewarded, string native)
        {
            unityGameID = appid;
            Debug.Log(string.Format("unity: {0}-{1}-{2}-{3}-{4}",
                appid, banner, intersitial, rewarded, native));
        }

        public override void InitIntersitialAndRewarded()
        {
            // The second argument turns test mode off.
            Advertisement.Initialize(unityGameID, false);
        }

        public override bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            onIntersitialClose = onCloseEvent;

            if (Advertisement.IsReady("video"))
            {
                var options = new ShowOptions
                {
                    resultCallback = result =>
                    {
                        // Finished and Skipped both count as the interstitial closing. Failed only
                        // logs an error, so onIntersitialClose is not raised.
                        switch (result)
                        {
                            case ShowResult.Finished:
                                if (onIntersitialClose != null)
                                    onIntersitialClose.Invoke();
                                break;
                            case ShowResult.Skipped:
                                if (onIntersitialClose != null)
                                    onIntersitialClose.Invoke();
                                break;
                            case ShowResult.Failed:
                                Debug.LogError("The ad failed to be shown.");
                                break;
                        }
                    }
                };
                Advertisement.Show("video", options);
                return true;
            }
            return false;
        }

        public override bool IsRewardedReady()
        {
            // This checks the same placement that ShowRewarded shows, so a true result means
            // ShowRewarded will try to show.
            return Advertisement.IsReady("rewardedVideo");
        }
        public override bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            onRewardedComplete = onCompletedEvent;
            onRewardClose = onCloseEvent;

            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions
                {
                    resultCallback = result =>
                    {
                        // Finished raises only the completion event and Skipped raises only the
                        // close event. A caller listening just for the close event is therefore
                        // not called after a completed video, and Failed raises neither event.
                        switch (result)
                        {
                            case ShowResult.Finished:
                                if (onRewardedComplete != null)
                                    onRewardedComplete.Invoke();

                                break;
                            case ShowResult.Skipped:
                                if (onRewardClose != null)
                                    onRewardClose.Invoke();
                                break;
                            case ShowResult.Failed:
                                Debug.LogError("The ad failed to be shown.");
                                break;
                        }
                    }
                };
                Advertisement.Show("rewardedVideo", options);
                return true;
            }
            return false;
        }

        public override bool ShowBanner()
        {
            // The banner has no callback, so the result only says whether Show was called.
            if (Advertisement.IsReady("banner"))
            {
                Advertisement.Show("banner");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Nothing to prepare here: shows the "banner" placement once it is ready.
        /// </summary>
        public override void InitBanner()
        {
            ShowBanner();
        }
    }
}
