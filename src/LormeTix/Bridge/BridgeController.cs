using UnityEngine;
using UnityEngine.Events;
using LormeTix.Services;

namespace LormeTix.Bridge
{
    /// <summary>
    /// Joins the game's calls to the services. It lives on the services object, which is kept
    /// across scenes.
    /// </summary>
    public class BridgeController : MonoBehaviour
    {
        public static BridgeController instance;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        /// <summary>
        /// Either remove-ads product stops the banner and the interstitials; rewarded ads stay,
        /// since the player asks for them.
        /// </summary>
        bool AdsRemoved
        {
            get { return Func.instance.RemoveAds1 == 1 || Func.instance.RemoveAds2 == 1; }
        }

        public void ShowBannerAd()
        {
            if (AdsRemoved)
                return;
            ServiceController.instance.Advertisement.ShowBanner();
        }

        public void ShowIntersitialAd(UnityEvent onClosed)
        {
            if (AdsRemoved)
                return;
            ServiceController.instance.Advertisement.ShowIntersitial(onClosed);
        }

        public bool ShowRewardedAd(UnityEvent onCompleted, UnityEvent onClosed)
        {
            return ServiceController.instance.Advertisement.ShowRewarded(onCompleted, onClosed);
        }

        public void PurchaseProduct(string productId, UnityStringEvent onCompleted)
        {
            ServiceController.instance.InappPurchase.BuyProduct(productId, onCompleted);
        }

        public void RateGame(UnityEvent onRated)
        {
            ServiceController.instance.Social.RateGame();
            if (onRated != null)
                onRated.Invoke();
        }

        public void ShowFacebook(UnityEvent onDone)
        {
            ServiceController.instance.Social.OpenFacebookPage();
            if (onDone != null)
                onDone.Invoke();
        }

        public void ShowInstagram(UnityEvent onDone)
        {
            ServiceController.instance.Social.OpenInstaPage();
            if (onDone != null)
                onDone.Invoke();
        }

        /// <summary>
        /// Both write the player's saved data to disk.
        /// </summary>
        public void SavePlayerData()
        {
            PlayerPrefs.Save();
        }

        public void UpdateGameProgress()
        {
            PlayerPrefs.Save();
        }
    }
}
