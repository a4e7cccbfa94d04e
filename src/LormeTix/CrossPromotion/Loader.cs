/*
 * Downloads text, images and videos through WWW coroutines that run on this component, and hands
 * the results to callbacks. Text and images go straight to the callback. Videos are written under
 * persistentDataPath and reused from there, so their callback receives a file path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace LormeTix.CrossPromotion
{
    public class Loader : MonoBehaviour
    {
        public void GetText(string url, System.Action<string> callback)
        {
            StartCoroutine(loadFileFromURL(url, (response) =>
            {
                if (callback != null)
                    callback.Invoke(response.text);
            }));
        }

        public void GetImage(string url, System.Action<Texture2D> callback)
        {
            // The 1x1 size is a placeholder; LoadImageIntoTexture resizes the texture to the
            // downloaded image.
            Texture2D texture = new Texture2D(1, 1);
            StartCoroutine(loadFileFromURL(url, (response) =>
            {
                response.LoadImageIntoTexture(texture);
                if (callback != null)
                    callback.Invoke(texture);
            }));
        }

        public void GetVideo(string url, System.Action<string> callback)
        {
            // The file name is the last URL segment, so ".../clips/promo.mp4" is saved as
            // persistentDataPath/promo.mp4. Two URLs ending in the same name therefore share one
            // file.
            var split = url.Split('/');
            string filename = split[split.Length - 1];
            string path = Application.persistentDataPath + "/" + filename;

            // An already saved file is passed to the callback at once, before this method returns,
            // with no download.
            if (File.Exists(path))
            {
                if (callback != null)
                    callback.Invoke(path);
            }
            else
            {
                StartCoroutine(loadFileFromURL(url, (response) =>
                {
                    // The bytes are written inside the callback because the WWW is disposed right
                    // after it.
                    File.WriteAllBytes(path, response.bytes);
                    if (callback != null)
                        callback.Invoke(path);
                }));
            }
        }

        /// <summary>
        /// For an empty URL nothing is requested, and for a failed download the callback never
        /// runs. The WWW is disposed after the callback, so callers must copy what they need inside it.
        /// </summary>
        IEnumerator loadFileFromURL(string url, System.Action<WWW> callback)
        {
            if (!string.IsNullOrEmpty(url))
            {
                using (WWW www = new WWW(url))
                {
                    yield return www;
                    if (www.isDone && www != null && string.IsNullOrEmpty(www.error))
                        callback.Invoke(www);
                }
            }
        }
    }
}
