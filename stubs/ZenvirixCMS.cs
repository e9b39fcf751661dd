/*
 * Stand-in for the ZenvirixCMS ad service: an interstitial request is recorded and printed, and no
 * ad shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZenvirixCMS {
    public const string INTERSTITIAL_BACK_ID = "interstitial_back";
    public const string INTERSTITIAL_RESET_ID = "interstitial_reset";

    public static readonly ZenvirixCMS Instance = new ZenvirixCMS();
    public static bool bannerVisible = false;
    public readonly List<string> requests = new List<string>();

    public void ShowInterstitial(string id) {
        requests.Add(id);
        Debug.Log("interstitial requested: " + id);
    }
}
