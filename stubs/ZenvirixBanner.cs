/*
 * Stand-in for the ZenvirixCMS banner ad: the banner shows unless the ad removal is bought
 * (Shop.RemoveAds is 2). Nothing is drawn.
 */
using UnityEngine;

public class ZenvirixBanner : MonoBehaviour {
    public static bool bBannerVisible = false;

    void Start() {
        SetBanner();
    }

    public void SetBanner() {
        bBannerVisible = Shop.RemoveAds != 2;
        Debug.Log("banner " + (bBannerVisible ? "shown" : "hidden"));
    }
}
