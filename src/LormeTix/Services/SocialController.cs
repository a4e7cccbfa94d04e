using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LormeTix.Services
{
    public class SocialController : MonoBehaviour
    {
        const string RatingURLIOS = "itms://itunes.apple.com/us/app/apple-store/{0}?mt=8";
        const string RatingURLAndroid = "http://play.google.com/store/apps/details?id={0}";

        private string url;

        private string iOSAppID = string.Empty;

        public void Start()
        {
            #if UNITY_IPHONE
            url = string.Format(RatingURLIOS, iOSAppID);
            #else
            url = string.Format(RatingURLAndroid, Application.identifier);
            #endif
        }

        public void OpenFacebookPage()
        {
            Application.OpenURL("https://www.facebook.com/example-studio-page");
        }

        public void OpenInstaPage()
        {
            Application.OpenURL("https://www.instagram.com/example_studio/");
        }

        public void RateGame()
        {
            Application.OpenURL(url);
        }

        public void ShareGame()
        {
            StartCoroutine(TakeSSAndShare());
        }

        IEnumerator TakeSSAndShare()
        {
            yield return new WaitForEndOfFrame();

            Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            ss.Apply();

            string filePath = System.IO.Path.Combine(Application.temporaryCachePath, "shared img.png");
            System.IO.File.WriteAllBytes(filePath, ss.EncodeToPNG());

            // To avoid memory leaks
            Destroy(ss);

            new NativeShare().AddFile(filePath)
                .SetSubject(url).SetText("Game_Name_Here")
                .Share();
        }
    }
}
