/*
 * Keeps one persistent instance across scene loads and offers static hooks that button handlers
 * call. The back and reset hooks request an interstitial ad unless Shop.RemoveAds equals 2. The
 * click counters only count and wrap.
 */
using UnityEngine;

public class ClickCounter : MonoBehaviour {

    static int clicks=0;
    static int btnPlayClicks = 0;
    static int btnShareClicks = 0;

    static bool bFirstStart = false;
    static public ClickCounter clickCounter;
    /// <summary>
    /// The first instance survives scene changes, and any later copy destroys its own GameObject.
    /// </summary>
    private void Awake() {
        if (clickCounter == null) {
            DontDestroyOnLoad(gameObject);
            clickCounter = this;
        } else if (clickCounter != this) {
            Destroy(gameObject);
        }
    }

    public static void BackBtnIgra() {
        Debug.Log(" reklame " + Shop.RemoveAds);
        // A RemoveAds value of 2 suppresses the ad, and any other value shows it.
        if (Shop.RemoveAds != 2) {
            ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.INTERSTITIAL_BACK_ID);
        }
    }
    public static void BackBtnIzborSoba() {
        if (Shop.RemoveAds != 2) {
            ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.INTERSTITIAL_BACK_ID);
        }
    }
    public static void ResetBtn() {
        if (Shop.RemoveAds != 2) {
            ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.INTERSTITIAL_RESET_ID);
        }
    }
    public static void JustSharedPhoto() {
    }

    // Use this for initialization
    void Start () {
        if (!bFirstStart) {
            bFirstStart = true;
        }

    }

    public static void ClickedOnBtn() {
        clicks++;
        // Counts 0..6 and resets to 0 on the seventh click.
        if(clicks == 7) {
            clicks = 0;
        }
    }
    public static void PlayRoom() {
        btnPlayClicks++;
        // Wraps every third press, back to 0.
        if(btnPlayClicks == 3) {
            btnPlayClicks = 0;
        }

    }




}
