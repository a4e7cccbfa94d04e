// Stand-in for Unity Ads (ads are not rebuilt): placements are ready once a game ID is set, "show" by logging and are watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static string gameID;

        public static void Initialize(string gameId, bool testMode) { gameID = gameId; }

        public static bool IsReady(string placementId) { return !string.IsNullOrEmpty(gameID); }

        public static void Show(string placementId) { Show(placementId, null); }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[unityads] " + placementId + " shown: " + gameID);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
