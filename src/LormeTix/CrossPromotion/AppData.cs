/*
 * Holds one app entry from the cross-promotion list, built from a SimpleJSON node. Controller
 * later fills in the icon and banner textures and the local video path after download. The
 * loaded-state properties let Controller skip resources it already has, and IsPromote tells
 * whether a package is in this app's promotion list.
 */
using UnityEngine;
using SimpleJSON;

namespace LormeTix.CrossPromotion
{
    [System.Serializable]
    public class AppData
    {
        public string packageName;
        public string appName;
        public string appDesc;
        public bool active;

        public string iconURL;
        public string bannerURL;
        public string videoURL;

        public string androidLink;
        public string iosLink;

        public string[] promotionPackageName;

        public Texture2D appIcon;
        public Texture2D appBanner;
        /// <summary>
        /// This is the local file path of the saved video, not its URL.
        /// </summary>
        public string appVideo;

        public AppData(JSONNode jNode)
        {
            packageName = jNode["appid"].Value;
            appName = jNode["appname"].Value;
            appDesc = jNode["appdesc"].Value;
            // The app counts as active only when appactive is the number 1; any other number gives
            // false.
            active = jNode["appactive"].AsInt == 1;
            iconURL = jNode["appicon"].Value;
            bannerURL = jNode["appbanner"].Value;
            videoURL = jNode["appvideo"].Value;
            androidLink = jNode["androidlink"].Value;
            iosLink = jNode["ioslink"].Value;
            // moregameid is split on colons, so "pkg.one:pkg.two" gives two entries. IsPromote
            // compares against these entries exactly and case-sensitively.
            promotionPackageName = jNode["moregameid"].Value.Split(':');
        }

        public bool IconLoaded { get { return appIcon != null; } }
        public bool BannerLoaded { get { return appBanner != null; } }
        public bool VideoExist { get { return !string.IsNullOrEmpty(appVideo); } }

        public bool IsPromote(string packageName)
        {
            foreach (var package in promotionPackageName)
            {
                if (package.Equals(packageName))
                    return true;
            }
            return false;
        }
    }
}
