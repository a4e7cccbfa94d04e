/*
 * Declares the calls an ad network answers: IDs are set first, then banner and full-screen ads are
 * initialised, and each Show returns whether it could show.
 */
using UnityEngine.Events;

namespace LormeTix.AdNetwork
{
    /// <summary>
    /// What AdsController asks of every ad network.
    /// </summary>
    public interface IAdNetwork
    {
        void SetAdIDs(string appid, string banner, string intersitial, string rewarded, string native);
        void InitBanner();
        void InitIntersitialAndRewarded();
        bool ShowIntersitial(UnityEvent onCloseEvent);
        bool IsRewardedReady();
        bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onCloseEvent);
        bool ShowBanner();
    }
}
