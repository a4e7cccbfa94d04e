/*
 * Fetches the cross-promotion list, finds this app's own entry by package name, keeps the apps
 * that entry promotes, and rotates which one is shown across launches. Init must be called after
 * Awake: it takes the Loader on the same object and starts a coroutine that requests the list
 * every 30 seconds until both lists are filled. Each parsed response advances persisted counters,
 * raises metadataReady with the chosen index, and downloads that app's icon, banner and video,
 * raising the matching event as each one arrives. The getters return null or empty until data is
 * ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SimpleJSON;

namespace LormeTix.CrossPromotion
{
    public class Controller : MonoBehaviour
    {
        #region Variables
        private string getURL = "https://promo-data.example/appdata.txt";
        private string packageName = string.Empty;

        List<AppData> allAppData = new List<AppData>();
        List<AppData> promotionAppData = new List<AppData>();

        private Loader loader;
        private AppData myAppData;

        [HideInInspector]
        public UnityEvent bannerReady;
        [HideInInspector]
        public UnityEvent iconReady;
        [HideInInspector]
        public UnityEvent videoReady;

        [HideInInspector]
        public UnityIntEvent metadataReady;

        /// <summary>
        /// Index into promotionAppData, kept in PlayerPrefs so the rotation carries on across
        /// launches.
        /// </summary>
        private int ShowingPackage
        {
            get { return PlayerPrefs.GetInt("ShowingPackage", 0); }
            set { PlayerPrefs.SetInt("ShowingPackage", value); }
        }

        /// <summary>
        /// Counts the parsed responses since the index last moved; it is also kept in PlayerPrefs.
        /// </summary>
        private int ShowCount
        {
            get { return PlayerPrefs.GetInt("ShowCount", 0); }
            set { PlayerPrefs.SetInt("ShowCount", value); }
        }

        public static Controller instance;
        #endregion
        #region MonoBehaviour Functions
        void Awake()
        {
            // The first instance survives scene loads and later copies are destroyed. The events
            // below are created fresh on every Awake, so listeners must be added after Awake.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }

            bannerReady = new UnityEvent();
            iconReady = new UnityEvent();
            videoReady = new UnityEvent();
            metadataReady = new UnityIntEvent();
        }
        #endregion

        /// <summary>
        /// Stays false until a response contains an entry whose package name matches the one given
        /// to Init.
        /// </summary>
        public bool isActive { get { if (myAppData == null) return false; return myAppData.active; } }

        /// <summary>
        /// True only once the list has entries and at least one of them is promoted by this app. If
        /// this app promotes nothing, the request loop keeps running.
        /// </summary>
        private bool isReady { get { return allAppData.Count > 0 && promotionAppData.Count > 0; } }

        private AppData CurrentAppData
        {
            get
            {
                if (!isReady)
                    return null;
                return promotionAppData[ShowingPackage];
            }
        }

        public void Init(string packageName)
        {
            loader = GetComponent<Loader>();
            this.packageName = packageName;
            StartCoroutine(RequestAppData());
        }

        IEnumerator RequestAppData()
        {
            // The callback runs when the request finishes, which may be after this check.
            while (!isReady)
            {
                // The callback runs when the request finishes, which may be after the wait. An
                // empty response, or one that is not a list, changes nothing.
                loader.GetText(getURL, (result) =>
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        var jsonArray = JSON.Parse(result) as JSONArray;
                        if (jsonArray == null)
                            return;
                        allAppData.Clear();
                        foreach (JSONNode jNode in jsonArray)
                        {
                            var appData = new AppData(jNode);
                            allAppData.Add(appData);

                            if (appData.packageName.Equals(packageName))
                            {
                                myAppData = appData;
                            }
                        }

                        // This loop runs after the first one because the filter needs myAppData,
                        // which can be anywhere in the list.
                        foreach (var appData in allAppData)
                        {
                            if (myAppData != null && myAppData.IsPromote(appData.packageName) && !promotionAppData.Contains(appData))
                            {
                                promotionAppData.Add(appData);
                            }
                        }

                        // Worked example: ShowCount 2 becomes 3, resets to 0, and ShowingPackage
                        // moves from 0 to 1. With two promoted apps, the next move from 1 to 2
                        // wraps to 0, so each app stays current for three parsed responses.
                        ShowCount++;
                        if (ShowCount >= 3)
                        {
                            ShowCount = 0;
                            ShowingPackage++;
                        }
                        // The wrap also handles a stored index left over from a longer list.
                        if (ShowingPackage >= promotionAppData.Count)
                        {
                            ShowingPackage = 0;
                        }

                        metadataReady.Invoke(ShowingPackage);

                        GetAppResources();
                    }
                });

                yield return new WaitForSeconds(30f);
            }
        }

        /// <summary>
        /// Asks the Android PackageManager whether a package has a launch intent. A null intent, or
        /// any exception from the call, counts as not installed.
        /// </summary>
        private bool CheckAppInstallation(string bundleId)
        {
            bool appInstalled = false;
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

            AndroidJavaObject launchIntent = null;
            try
            {
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId); //if it doesn't find the intent, the plugin crashes
                if (launchIntent == null)
                    appInstalled = false;
                else
                    appInstalled = true;
            }
            catch (System.Exception)
            {
                appInstalled = false;
            }
            return appInstalled;
        }

        /// <summary>
        /// Requests only what the current app still lacks. Each download callback stores its result
        /// on the app and raises the matching event. An empty URL or a failed download raises
        /// nothing.
        /// </summary>
        private void GetAppResources()
        {
            if (CurrentAppData == null)
                return;

            if (!CurrentAppData.IconLoaded)
            {
                loader.GetImage(CurrentAppData.iconURL, (result) =>
                {
                    CurrentAppData.appIcon = result;
                    iconReady.Invoke();
                });
            }

            if (!CurrentAppData.BannerLoaded)
            {
                loader.GetImage(CurrentAppData.bannerURL, (result) =>
                {
                    CurrentAppData.appBanner = result;
                    bannerReady.Invoke();
                });
            }

            if (!CurrentAppData.VideoExist)
            {
                loader.GetVideo(CurrentAppData.videoURL, (result) =>
                {
                    CurrentAppData.appVideo = result;
                    videoReady.Invoke();
                });
            }
        }

        public Texture2D GetIcon()
        {
            if (CurrentAppData != null && CurrentAppData.IconLoaded)
                return CurrentAppData.appIcon;
            return null;
        }

        public Texture2D GetBanner()
        {
            if (CurrentAppData != null && CurrentAppData.BannerLoaded)
                return CurrentAppData.appBanner;
            return null;
        }

        /// <summary>
        /// Returns the local file path, which stays null until the video has been saved.
        /// </summary>
        public string GetVideo()
        {
            if (CurrentAppData != null)
                return CurrentAppData.appVideo;
            return string.Empty;
        }

        /// <summary>
        /// Only the Android store link is returned.
        /// </summary>
        public string GetStoreURL()
        {
            if (CurrentAppData != null)
                return CurrentAppData.androidLink;
            return string.Empty;
        }
    }
}
