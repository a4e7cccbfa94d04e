/*
 * Starts the Facebook SDK when this object wakes, or reports an app activation instead if the SDK
 * is already running.
 */
using UnityEngine;
using Facebook.Unity;

namespace LormeTix.Services
{
    public class FacebookController : MonoBehaviour
    {
        void Awake()
        {
            if (!FB.IsInitialized)
            {
                // Initialize the Facebook SDK
                FB.Init(OnInitComplete, OnHideUnity);
            }
            else
            {
                // Already initialized, signal an app activation App Event
                FB.ActivateApp();
            }
        }

        void OnInitComplete()
        {
            Debug.Log("OnInitComplete");
        }

        /// <summary>
        /// The SDK calls this when the game is hidden or shown; it only logs.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
            Debug.Log("OnHideUnity");
        }
    }
}
