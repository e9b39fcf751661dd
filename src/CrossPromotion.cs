/*
 * Fetches cross-promotion data in the background from a persistent singleton. Awake starts a
 * connectivity probe, then two coroutines at the same time: one loads the offer-wall app list with
 * icons, the other loads a start and an exit interstitial image. Every download waits until it
 * finishes or a shared countdown runs out. That countdown (timerTime and timerExpired) is used by
 * both coroutines, so each SetTimer call restarts the deadline for whichever download is still
 * waiting. When a coroutine ends, its Initialized flag is set on every path, and its hasData flag
 * says whether the XML arrived. The Initialize methods then copy the results into UI objects found
 * by path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System;

public class CrossPromotion : MonoBehaviour
{

    /// <summary>
    /// Set only by checkInternetConnection. It is true when the probe finished without error before
    /// the timeout.
    /// </summary>
    public static bool internetOn = false;
    public static bool offerwallInitialized = false;
    public static bool interstitialInitialized = false;
    public static bool hasData = false;
    public static bool hasDataInterstitial = false;

    /// <summary>
    /// Static lists that are only appended to. Entries stay in download order.
    /// </summary>
    public static List<GameOfferWall> ListGamesOfferWall = new List<GameOfferWall>();
    public static List<GameInterstitial> ListGamesInterstitial = new List<GameInterstitial>();

    public struct GameOfferWall
    {
        public string appName;
        public string appLink;
        public Texture appIcon;
    }

    public struct GameInterstitial
    {
        public string appLink;
        public Texture appInterstitial;

    }

    private static CrossPromotion instance;

    private float timerTime;

    public float timeToWait = 5.0f;
    /// <summary>
    /// Starts expired. SetTimer arms it and TimerTick counts it down.
    /// </summary>
    private bool timerExpired = true;

    private string workAsset;


    /// <summary>
    /// Uses the instance registered in Awake, or falls back to a scene search when none is
    /// registered yet.
    /// </summary>
    public static CrossPromotion Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CrossPromotion)) as CrossPromotion;
            }
            return instance;
        }
    }


    private void Awake()
    {
        // Duplicates return before starting any coroutine, so the fetch runs only once.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        transform.name = "CrossPromotion";
        DontDestroyOnLoad(this.gameObject);
        StartCoroutine(checkInternetConnection());
    }

    /// <summary>
    /// Re-arms the shared countdown. Any coroutine waiting on it gets the full timeToWait again.
    /// </summary>
    public void SetTimer()
    {
        timerExpired = false;
        timerTime = timeToWait;
    }
    /// <summary>
    /// Subtracts frame time each frame. At the default of 5 s and 60 fps, it expires after about
    /// 300 frames.
    /// </summary>
    private void TimerTick()
    {
        if (!timerExpired)

        {
            if (timerTime > 0)
                timerTime -= Time.deltaTime;

            if (timerTime <= 0)
                timerExpired = true;
        }
    }
    private void Update()
    {

        TimerTick();
    }

    public IEnumerator checkInternetConnection()
    {
        SetTimer();
        WWW www = new WWW("https://www.google.com");
        // Stops waiting on whichever comes first, completion or timeout. The result check below
        // then asks for both isDone and no error.
        while (!timerExpired && !www.isDone)
            yield return new WaitForEndOfFrame();
        if (www.isDone && www.error == null)
        {
            internetOn = true;
        }
        else
        {
            internetOn = false;
        }
        // Both fetches start here and run together, whether or not the probe succeeded. Each one
        // checks internetOn itself.
        StartCoroutine(GetDataForCrossPromotionOfferWall());
        StartCoroutine(GetDataForCrossPromotionInterstitial());

    }

    private IEnumerator GetDataForCrossPromotionOfferWall()
    {
        if (internetOn)
        {
            WWW www = new WWW("https://www.crosspromo.example/content/CrossPromotionUnity/Android/offerwall.xml");
            SetTimer();
            while (!www.isDone && !timerExpired)
                yield return new WaitForEndOfFrame();

            // A timeout counts as failure even if the request finished in the same frame.
            if (www.error == null && www.isDone && !timerExpired)
            {

                workAsset = www.text;

                XmlDocument xml = new XmlDocument();
                // A null resolver stops the XML loader from fetching external resources such as
                // DTDs.
                xml.XmlResolver = null;
                xml.LoadXml(workAsset);

                // Reads each app element under the root xml element. Each one is expected to have
                // link, name and icon children.
                XmlNodeList appNodes = xml.SelectNodes("/xml/app");

                foreach (XmlNode node in appNodes)
                {
                    // Skips entries whose link contains this app's own ID.
                    if (!node.SelectSingleNode("link").InnerText.Contains(GlobalVariables.applicationID))
                    {
                        GameOfferWall AppForPromotion = new GameOfferWall();
                        AppForPromotion.appName = node.SelectSingleNode("name").InnerText;
                        AppForPromotion.appLink = node.SelectSingleNode("link").InnerText;
                        string putanja = "https://www.crosspromo.example/content/CrossPromotionUnity/Android/icons/" + node.SelectSingleNode("icon").InnerText + ".png";

                        // Icons download one after another. An entry whose icon fails or times out
                        // is left out of the list.
                        WWW iconTex = new WWW(Uri.EscapeUriString(putanja));
                        SetTimer();
                        while (!iconTex.isDone && !timerExpired)
                            yield return new WaitForEndOfFrame();

                        if (iconTex.error == null && iconTex.isDone && !timerExpired)
                        {
                            if (iconTex.texture != null)
                            {
                                AppForPromotion.appIcon = iconTex.texture;
                                ListGamesOfferWall.Add(AppForPromotion);

                            }
                        }
                    }

                }
                offerwallInitialized = true;
                // Set to true once the XML loads, even if no icon succeeded and the list is empty.
                hasData = true;
            }
            else
            {
                offerwallInitialized = true;
                hasData = false;
            }
        }
        else
        {
            hasData = false;
            offerwallInitialized = true;
        }
    }

    private IEnumerator GetDataForCrossPromotionInterstitial()
    {
        if (internetOn)
        {
            WWW www = new WWW("https://www.crosspromo.example/content/CrossPromotionUnity/Android/interstitial.xml");
            SetTimer();

            while (!www.isDone && !timerExpired)
                yield return new WaitForEndOfFrame();

            if (www.error == null && www.isDone && !timerExpired)
            {

                workAsset = www.text;

                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(workAsset);


                XmlNode appStartNode = xml.SelectSingleNode("xml/appStart");
                XmlNode appExitNode = xml.SelectSingleNode("xml/appExit");

                // If either slot links to this app, neither interstitial is used.
                if (appStartNode.SelectSingleNode("link").InnerText.Contains(GlobalVariables.applicationID))
                {
                    hasDataInterstitial = false;
                    interstitialInitialized = true;
                }
                else if (appExitNode.SelectSingleNode("link").InnerText.Contains(GlobalVariables.applicationID))
                {
                    hasDataInterstitial = false;
                    interstitialInitialized = true;
                }
                else
                {
                    GameInterstitial appStartInterstitial = new GameInterstitial();
                    appStartInterstitial.appLink = appStartNode.SelectSingleNode("link").InnerText;
                    string putanjaStartInterstitial = "https://www.crosspromo.example/content/CrossPromotionUnity/Android/interstitial/Landscape/" + appStartNode.SelectSingleNode("interstitial").InnerText + ".png";

                    WWW interstitialTexStart = new WWW(Uri.EscapeUriString(putanjaStartInterstitial));
                    SetTimer();
                    while (!interstitialTexStart.isDone && !timerExpired)
                        yield return new WaitForEndOfFrame();

                    if (interstitialTexStart.error == null && interstitialTexStart.isDone && !timerExpired)
                    {
                        if (interstitialTexStart.texture != null)
                        {
                            appStartInterstitial.appInterstitial = interstitialTexStart.texture;
                            // The start image is added first, so it ends up at index 0 when both
                            // downloads succeed.
                            ListGamesInterstitial.Add(appStartInterstitial);

                        }
                    }

                    GameInterstitial appExitInterstitial = new GameInterstitial();
                    appExitInterstitial.appLink = appExitNode.SelectSingleNode("link").InnerText;
                    string putanjaExitInterstitial = "https://www.crosspromo.example/content/CrossPromotionUnity/Android/interstitial/Landscape/" + appExitNode.SelectSingleNode("interstitial").InnerText + ".png";

                    WWW interstitialTexExit = new WWW(Uri.EscapeUriString(putanjaExitInterstitial));
                    SetTimer();
                    while (!interstitialTexExit.isDone && !timerExpired)
                        yield return new WaitForEndOfFrame();

                    if (interstitialTexExit.error == null && interstitialTexExit.isDone && !timerExpired)
                    {
                        if (interstitialTexExit.texture != null)
                        {
                            appExitInterstitial.appInterstitial = interstitialTexExit.texture;
                            ListGamesInterstitial.Add(appExitInterstitial);

                        }
                    }
                    interstitialInitialized = true;
                    // Set to true even when one or both images failed. The Initialize methods use
                    // the list only when it holds exactly two entries.
                    hasDataInterstitial = true;
                }

            }
            else
            {
                hasDataInterstitial = false;
                interstitialInitialized = true;
            }
        }
        else
        {
            hasDataInterstitial = false;
            interstitialInitialized = true;
        }
    }

    /// <summary>
    /// Fills the i-th child of the scroll view with the i-th game. Child 1 is the icon, child 2 is
    /// the name text. The scroll view must already have at least as many children as the list has
    /// entries.
    /// </summary>
    public void InitializeOfferWall(Transform obj)
    {
        if (hasData)
        {
            for (int i = 0; i < ListGamesOfferWall.Count; i++)
            {
                obj.Find("PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView").GetChild(i).GetChild(1).GetComponent<RawImage>().texture = ListGamesOfferWall[i].appIcon;
                obj.Find("PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView").GetChild(i).GetChild(2).GetComponent<Text>().text = ListGamesOfferWall[i].appName;
                obj.Find("PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView").GetChild(i).GetComponent<OfferWallLink>().appLink = ListGamesOfferWall[i].appLink;

            }
        }

    }
    public void InitializeStartInterstitial()
    {
        if (hasDataInterstitial)
        {
            // Exactly two entries means both downloads worked, and index 0 is the start image. Any
            // other count falls back to the image and link already set on InterstitialLink.
            if (ListGamesInterstitial.Count == 2)
            {
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage>().texture = ListGamesInterstitial[0].appInterstitial;
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().appLink = ListGamesInterstitial[0].appLink;
            }
            else
            {
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage>().texture = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().startInterstitial;
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().appLink = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().startInterstitialLink;

            }
        }

    }
    /// <summary>
    /// Same as the start version, but it uses index 1 and the exit fallback.
    /// </summary>
    public void InitializeExitInterstitial()
    {
        if (hasDataInterstitial)
        {
            if (ListGamesInterstitial.Count == 2)
            {
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage>().texture = ListGamesInterstitial[1].appInterstitial;
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().appLink = ListGamesInterstitial[1].appLink;
            }
            else
            {
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<RawImage>().texture = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().exitInterstitial;
                GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().appLink = GameObject.Find("Canvas").transform.Find("PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture").GetComponent<InterstitialLink>().exitInterstitialLink;

            }
        }
    }

}
