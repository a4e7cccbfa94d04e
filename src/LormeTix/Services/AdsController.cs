/*
 * Chooses which ad network serves banners, interstitials and rewarded ads, trying the networks for
 * each kind in list order until one reports success. Awake fills each list with a default order,
 * and Start sets up interstitial and rewarded loading on all four networks. SetAdIDs and
 * SetAdsData later replace the IDs and the lists with values from JSON data. Interstitials are
 * held back by a cooldown in seconds, counted from the last interstitial or rewarded ad that was
 * shown.
 */
using UnityEngine;
using UnityEngine.Events;
using LormeTix.AdNetwork;
using System.Collections.Generic;

namespace LormeTix.Services
{
	public class AdsController : MonoBehaviour 
	{
		/// <summary>
		/// Mediation is what GetAdType returns for any unrecognised token; SetAdsData has no case
		/// for it, so such a token adds no network, just like Off.
		/// </summary>
		enum AdType
		{
			Mediation,
			Admob,
			AudienceNetwork,
			UnityAds,
			Vungle,
			Off
		}

		/// <summary>
		/// Stored in PlayerPrefs so the value survives restarts; it reads 0 until SetAdsData has
		/// written one.
		/// </summary>
		private int OpenAdsOnAwake 
		{
			get { return PlayerPrefs.GetInt("OpenAdsOnAwake", 0); }
			set { PlayerPrefs.SetInt("OpenAdsOnAwake", value); }
		}


		/// <summary>
		/// Each of these getters searches this object and its children on every access and yields
		/// null when no such component exists.
		/// </summary>
		private AdmobController Admob 
		{
			get { return GetComponentInChildren<AdmobController>();	}
		}

		private AudienceNetworkController FacebookAudienceNetwork
		{
			get { return GetComponentInChildren<AudienceNetworkController>(); }
		}

		private UnityAdsController UnityAds
		{
			get { return GetComponentInChildren<UnityAdsController>(); }
		}

		private VungleController Vungle
		{
			get
			{
				return GetComponentInChildren<VungleController>(); 
			}
		}


		/// <summary>
		/// Cooldown in seconds between interstitials; SetAdsData and the Firebase remote config can
		/// overwrite it.
		/// </summary>
		internal float timeShowAds = 60;
		float timeShowAdsPurchase = 90;

		/// <summary>
		/// Starts at 0, so the first interstitial is allowed once Time.time reaches timeShowAds,
		/// for example 60 seconds after startup.
		/// </summary>
		float lastTimeShowAds = 0;

		UnityEvent	onCompleteEvent;


		List<AdNetworkController> bannerAds;
		List<AdNetworkController> intersitialAds;
		List<AdNetworkController> rewardedAds;

		/// <summary>
		/// These default orders hold until SetAdsData replaces them; Vungle is in none of them, so
		/// it only serves after remote data names it.
		/// </summary>
		void Awake()
		{
			bannerAds = new List<AdNetworkController>();
			intersitialAds = new List<AdNetworkController>();
			rewardedAds = new List<AdNetworkController>();

			bannerAds.Add(Admob);
			bannerAds.Add(FacebookAudienceNetwork);

			intersitialAds.Add(FacebookAudienceNetwork);
			intersitialAds.Add(Admob);
			intersitialAds.Add(UnityAds);

            rewardedAds.Add(FacebookAudienceNetwork);
			rewardedAds.Add(UnityAds);
        }


		void Start()
		{
			Admob.InitIntersitialAndRewarded();
			FacebookAudienceNetwork.InitIntersitialAndRewarded();
			UnityAds.InitIntersitialAndRewarded();
			Vungle.InitIntersitialAndRewarded();
		}

        public void SetAdIDs(SimpleJSON.JSONNode node)
        {
            var admobData = node["admob"].AsObject;
            Admob.SetAdIDs(admobData["appid"].Value, admobData["banner"].Value, admobData["intersitial"].Value, admobData["rewarded"].Value, admobData["native"].Value);

            var fanData = node["fan"].AsObject;
            FacebookAudienceNetwork.SetAdIDs(fanData["appid"].Value, fanData["banner"].Value, fanData["intersitial"].Value, fanData["rewarded"].Value, fanData["native"].Value);

            var unityData = node["unity"].AsObject;
            UnityAds.SetAdIDs(unityData["appid"].Value, unityData["banner"].Value, unityData["intersitial"].Value, unityData["rewarded"].Value, unityData["native"].Value);

			var vungleData = node["vungle"].AsObject;
			Vungle.SetAdIDs(vungleData["appid"].Value, vungleData["banner"].Value, vungleData["intersitial"].Value, vungleData["rewarded"].Value, vungleData["native"].Value);
		}

        public void SetAdsData(string bannerValue, string interValue, string rewardValue, int timeShowAds, int timeShowAdsPurchase, int openAdsOnAwake)
        {
            this.timeShowAds = timeShowAds;
            this.timeShowAdsPurchase = timeShowAdsPurchase;
            this.OpenAdsOnAwake = openAdsOnAwake;
            // The lists are cleared before parsing, so a value with no known token leaves that ad
            // kind with no network at all.
            bannerAds.Clear();
            intersitialAds.Clear();
            rewardedAds.Clear();

            Debug.Log(bannerValue);
            Debug.Log(interValue);
            Debug.Log(rewardValue);

            // Tokens are separated by '-' and keep their order, so "FAN-ADMOB" tries Audience
            // Network first, then Admob; a repeated token adds the same network twice.
            foreach(var item in bannerValue.Split('-'))
            {
                AdType type = GetAdType(item);
                switch (type)
                {
                    case AdType.Admob:
                        bannerAds.Add(Admob);
                        break;
                    case AdType.AudienceNetwork:
                        bannerAds.Add(FacebookAudienceNetwork);
                        break;
                    case AdType.UnityAds:
                        bannerAds.Add(UnityAds);
                        break;
                    case AdType.Vungle:
                        bannerAds.Add(Vungle);
                        break;
                    case AdType.Off:
                        break;
                }
            }

            foreach (var item in interValue.Split('-'))
            {
                AdType type = GetAdType(item);
                switch (type)
                {
                    case AdType.Admob:
                        intersitialAds.Add(Admob);
                        break;
                    case AdType.AudienceNetwork:
                        intersitialAds.Add(FacebookAudienceNetwork);
                        break;
                    case AdType.UnityAds:
                        intersitialAds.Add(UnityAds);
                        break;
                    case AdType.Vungle:
                        intersitialAds.Add(Vungle);
                        break;
                    case AdType.Off:
                        break;
                }
            }

            foreach (var item in rewardValue.Split('-'))
            {
                AdType type = GetAdType(item);
                switch (type)
                {
                    case AdType.Admob:
                        rewardedAds.Add(Admob);
                        break;
                    case AdType.AudienceNetwork:
                        rewardedAds.Add(FacebookAudienceNetwork);
                        break;
                    case AdType.UnityAds:
                        rewardedAds.Add(UnityAds);
                        break;
                    case AdType.Vungle:
                        rewardedAds.Add(Vungle);
                        break;
                    case AdType.Off:
                        break;
                }
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "admob" or " ADMOB" falls through to Mediation.
        /// </summary>
        private AdType GetAdType(string input)
        {
            if(input.Equals("ADMOB"))
            {
                return AdType.Admob;
            }
            if(input.Equals("FAN"))
            {
                return AdType.AudienceNetwork;
            }
            if (input.Equals("UNITY"))
            {
                return AdType.UnityAds;
            }
            if(input.Equals("VUNGLE"))
            {
                return AdType.Vungle;
            }
            if(input.Equals("OFF"))
            {
                return AdType.Off;
            }
            return AdType.Mediation;
        }

        public void ShowBanner()
        {
            // Only the first listed banner network is asked, and the others are not tried.
            if (bannerAds.Count > 0)
            {
                bannerAds[0].InitBanner();
            }
        }

		public bool ShowIntersitial(UnityEvent onClosed)
		{
			// Example: with timeShowAds at 60 and the last ad at 100 s, a call at 150 s gives 50 <
			// 60 and returns false without asking any network.
			if(Time.time - lastTimeShowAds >= timeShowAds)
			{
				foreach(AdNetworkController item in intersitialAds)
				{
					bool pass = item.ShowIntersitial(onClosed);
                    if (pass)
                    {
						// Only a network that reports success restarts the cooldown; if all of
						// them fail, the caller gets false and the timer stays as it was.
						lastTimeShowAds = Time.time;
                        return true;
                    }
				}
			}
            return false;
        }

		public bool ShowRewarded(UnityEvent onCompletedEvent, UnityEvent onClosed)
		{
			// Rewarded ads ignore the cooldown but still restart it, so with the default 60, a
			// rewarded ad at 200 s blocks interstitials until 260 s.
			foreach(AdNetworkController item in rewardedAds)
			{
				bool pass = item.ShowRewarded(onCompletedEvent, onClosed);
				if(pass)
				{
					lastTimeShowAds = Time.time;
					return true;
				}
			}
            return false;
		}
	}
}
