using UnityEngine;

public class InterstitialLink:MonoBehaviour
{
    public string appLink;
    public Texture startInterstitial;
    public Texture exitInterstitial;
    public string startInterstitialLink;
    public string exitInterstitialLink;


    public void GetApp()
    {
        string mygameLink = string.Empty;
#if UNITY_ANDROID
        mygameLink = "market://details?" + appLink.Split('?')[1];
#endif
        Debug.Log(mygameLink);
        if (!string.IsNullOrEmpty(mygameLink))
        {
            Application.OpenURL(mygameLink);
        }
        else
        {
            Application.OpenURL(appLink);
        }
    }
}
