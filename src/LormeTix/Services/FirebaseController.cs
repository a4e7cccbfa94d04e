/*
 * Registers for Firebase Cloud Messaging token and message events, which are only logged, and
 * fetches Remote Config. After a successful fetch, the fetched values are activated and a positive
 * "show_ads_duration" replaces the interstitial cooldown on the shared AdsController.
 */
using UnityEngine;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using System;
using System.Threading.Tasks;

namespace LormeTix.Services
{
    public class FirebaseController : MonoBehaviour
    {
        AdsController ads;

        void Start()
        {
            Init();
        }

        public void Init()
        {
            // Needs ServiceController.instance to be set, which its Awake does, and an
            // AdsController under it; otherwise ads is null when the fetch completes.
            ads = ServiceController.instance.Advertisement;
            FirebaseMessaging.TokenRegistrationOnInitEnabled = true;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;

            FetchData();
        }

        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            UnityEngine.Debug.Log("Received Registration Token: " + token.Token);
        }

        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            UnityEngine.Debug.Log("Received a new message from: " + e.Message.From);
        }

        void FetchData()
        {
            Debug.Log("Fetching data...");
            // A zero cache expiration asks the server for values rather than using a cached fetch.
            System.Threading.Tasks.Task fetchTask =  FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
            fetchTask.ContinueWith(FetchComplete);
        }

        void FetchComplete(Task fetchTask)
        {
            if (fetchTask.IsCanceled)
            {
                Debug.Log("Fetch canceled.");
            }
            else if (fetchTask.IsFaulted)
            {
                Debug.Log("Fetch encountered an error.");
            }
            else if (fetchTask.IsCompleted)
            {
                Debug.Log("Fetch completed successfully!");
            }

            // The task status above is only logged; what happens next depends on the Remote Config
            // fetch status.
            var info = FirebaseRemoteConfig.Info;
            switch (info.LastFetchStatus)
            {
                case LastFetchStatus.Success:
                    FirebaseRemoteConfig.ActivateFetched();
                    Debug.Log(string.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));
                    string timeShowAds = FirebaseRemoteConfig.GetValue("show_ads_duration").StringValue;
                    if(!string.IsNullOrEmpty(timeShowAds))
                    {
                        // int.Parse throws on a non-numeric value, and a value of 0 or below
                        // leaves the current cooldown unchanged.
                        int time = int.Parse(timeShowAds);
                        if(time > 0)
                        {
                            // The value is in seconds, so "45" makes interstitials wait 45 s after
                            // the last ad.
                            ads.timeShowAds = time;
                        }
                    }
                    break;
                case LastFetchStatus.Failure:
                    switch (info.LastFetchFailureReason)
                    {
                        case FetchFailureReason.Error:
                            Debug.Log("Fetch failed for unknown reason");
                            break;
                        case FetchFailureReason.Throttled:
                            Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                            break;
                    }
                    break;
                case LastFetchStatus.Pending:
                    Debug.Log("Latest Fetch call still pending.");
                    break;
            }
        }
    }
}
