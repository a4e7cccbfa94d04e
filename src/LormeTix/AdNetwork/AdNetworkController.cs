/*
 * Base ad-network component whose set-up methods do nothing and whose show and readiness checks
 * all return false. The Admob and Unity Ads controllers override these methods, and callers read
 * the bool results to learn whether an ad was actually shown.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
    public class AdNetworkController : MonoBehaviour, IAdNetwork
    {
        /// <summary>
        /// The native ID is part of the shared signature, but the controllers here only log it.
        /// </summary>
        public virtual void SetAdIDs(string appid, string banner, string intersitial, string rewarded, string native)
        {
        }
        public virtual void InitBanner()
        {
        }
        public virtual void InitIntersitialAndRewarded()
        {
        }
        public virtual bool ShowIntersitial(UnityEvent onCloseEvent)
        {
            return false;
        }
        public virtual bool IsRewardedReady()
        {
            return false;
        }
        public virtual bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent)
        {
            return false;
        }
        public virtual bool ShowBanner()
        {
            return false;
        }
    }
}
