/*
 * Keeps one persistent service object that finds the ad, purchase, Firebase, social and Facebook
 * controllers among its children. Awake loads ad unit IDs from the "Android" section of the
 * bundled JSON text asset. Start downloads an ads config text and passes its banner, interstitial
 * and rewarded orders and its timing values to the AdsController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using LormeTix.AdNetwork;

namespace LormeTix.Services
{
    public class ServiceController : MonoBehaviour
    {
        public static ServiceController instance;
        public TextAsset adId;
        public AdsController Advertisement
        {
            get { return GetComponentInChildren<AdsController>(); }
        }

        public IAPController InappPurchase 
        {
            get { return GetComponentInChildren<IAPController>(); }
        }

        public FirebaseController Firebase 
        {
            get { return GetComponentInChildren<FirebaseController>(); }
        }

        public SocialController Social 
        {
            get { return GetComponentInChildren<SocialController>(); }
        }

        public FacebookController Facebook 
        {
            get { return GetComponentInChildren<FacebookController>(); }
        }

        private string getURL = "https://config.example/GameAndroid/android_knife_throw_legend.txt";

        void Awake()
        {
            // The first instance survives scene loads; any later copy destroys itself and returns
            // before parsing the IDs again.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            // adId must hold JSON with an "Android" object whose per-network keys SetAdIDs reads.
            var result = SimpleJSON.JSONClass.Parse(adId.text);
            Advertisement.SetAdIDs(result["Android"].AsObject);
        }

        void Start()
        {
            Application.targetFrameRate = 60;
            LoadAdsConfig(getURL, (result) => {
                // The callback only runs after a download without error, and an empty body leaves
                // the default ad lists in place.
                if(!string.IsNullOrEmpty(result))
                {
                    Debug.Log(result);
                    var jsonNode = SimpleJSON.JSONClass.Parse(result);
                    // The "banner", "intersitial" and "rewarded" values are '-'-separated network
                    // names such as "ADMOB-FAN".
                    Advertisement.SetAdsData(jsonNode["banner"].Value, jsonNode["intersitial"].Value, jsonNode["rewarded"].Value, jsonNode["timeIntersitialDefault"].AsInt, jsonNode["timeIntersitialPurchase"].AsInt, jsonNode["firstTime"].AsInt);
                }
            });
        }

        void LoadAdsConfig(string url, Action<string> callback)
        {
            StartCoroutine(loadFileFromURL(url, (wwwResult) =>
            {
                if (callback != null)
                {
                    callback(wwwResult.text);
                }
            }));
        }

        IEnumerator loadFileFromURL(string url, Action<WWW> callback)
        {
            // An empty URL, a failed request or an error message means the callback is never
            // called.
            if (!string.IsNullOrEmpty(url))
            {
                using (WWW www = new WWW(url))
                {
                    yield return www;
                    if (www.isDone && www != null && string.IsNullOrEmpty(www.error))
                    {
                        callback(www);
                    }
                }
            }
        }
    }
}
