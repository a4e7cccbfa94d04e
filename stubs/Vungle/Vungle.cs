// Stand-in for the Vungle ads SDK (ads are not rebuilt): a placement loads once the app ID and its ID are set, plays by logging and is watched to the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Vungle
{
    static string appID;
    static readonly HashSet<string> loaded = new HashSet<string>();

    /// <summary>Raised when a played ad closes, with its placement ID and whether it was watched to the end.</summary>
    public static event Action<string, bool> AdFinished;

    /// <summary>The engine's reset: a fresh app has no listener, app ID or loaded ad.</summary>
    internal static void Reset()
    {
        AdFinished = null;
        Init(null);
    }

    public static void Init(string appId)
    {
        appID = appId;
        loaded.Clear();
    }

    public static void LoadAd(string placementId)
    {
        if (!string.IsNullOrEmpty(appID) && !string.IsNullOrEmpty(placementId)) loaded.Add(placementId);
    }

    public static bool IsAdvertAvailable(string placementId) { return placementId != null && loaded.Contains(placementId); }

    /// <summary>Plays a loaded placement once; it must be loaded again for the next play.</summary>
    public static void PlayAd(string placementId)
    {
        if (!IsAdvertAvailable(placementId)) return;
        loaded.Remove(placementId);
        Debug.Log("[vungle] ad played: " + placementId);
        AdFinished?.Invoke(placementId, true);
    }

    public static void ShowBanner(string placementId)
    {
        if (IsAdvertAvailable(placementId)) Debug.Log("[vungle] banner shown: " + placementId);
    }
}
