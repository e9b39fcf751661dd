/*
 * Captures part of the doll-house view as a PNG. Podesi finds four marker objects by name and
 * projects them through the main camera. This gives an outer rectangle (BottomLeft–TopRight) that
 * sets the render size, and an inner rectangle (the Capture markers) that sets the region read
 * back. A capture renders the outer size, reads the inner region, scales it to width 1024, writes
 * the file and hands the texture to RoomSelect.Captured. The bEnableCapture flag blocks new
 * captures until 1.5 s after a handoff.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CaptureCamHouse : MonoBehaviour {
    string path;
    string mainPath;
    public byte[] bytes;

    string cName = "doll_house";

    int textureWidth;
    int textureHeight;
    int textureWidth2;
    int textureHeight2;
    Vector3 TexturePosition;
    Transform BottomLeft;
    Transform TopRight;
    Transform BottomLeftCapture;
    Transform TopRightCapture;

    GameObject UIHolder;
    GameObject DHouse;
    Vector3 scaleDH;

    float sc1 = 1;
    float sc2 = 1;

    /// <summary>
    /// Goes false when a capture starts and true again 1.5 s after the handoff, so calls to
    /// CaptureScreen in between are ignored.
    /// </summary>
    bool bEnableCapture = true;


    // Use this for initialization
    void Start () {
        Podesi();
        
    }

    /// <summary>
    /// Sizes come from screen projections, so they are only valid for the main camera's pose and
    /// screen size at the time this runs.
    /// </summary>
    public void Podesi() {
        path = Application.persistentDataPath + "/";
        mainPath = path + "CAPTURE";
        if(!Directory.Exists(mainPath)) {
            Directory.CreateDirectory(mainPath);
        }
        
        UIHolder = GameObject.Find("UIHolder");
        DHouse = GameObject.Find("DollHouseHolder");


        BottomLeft = GameObject.Find("BottomLeft").transform;

        TopRight = GameObject.Find("TopRight").transform;

        BottomLeftCapture = GameObject.Find("BottomLeftCapture").transform;

        TopRightCapture = GameObject.Find("TopRightCapture").transform;


        // Pixel offset of the inner rectangle's bottom-left corner from the outer one's.
        TexturePosition = Camera.main.WorldToScreenPoint(BottomLeftCapture.position) - Camera.main.WorldToScreenPoint(BottomLeft.position);


        Vector3 bottom = Camera.main.WorldToScreenPoint(BottomLeft.position);
        Vector3 top = Camera.main.WorldToScreenPoint(TopRight.position);
        textureHeight = (int)(top.y - bottom.y);
        textureWidth = (int)(top.x - bottom.x);

        bottom = Camera.main.WorldToScreenPoint(BottomLeftCapture.position);
        top = Camera.main.WorldToScreenPoint(TopRightCapture.position);
        textureHeight2 = (int)(top.y - bottom.y);
        textureWidth2 = (int)(top.x - bottom.x);


    }

    public void CaptureScreen() {
        // Requests that arrive while a capture is running are dropped, not queued.
        if(bEnableCapture) {
            StartCoroutine(cCaptureScreen());
        }


    }

    
    IEnumerator cCaptureScreen() {
        bEnableCapture = false;

        RenderTexture rt = new RenderTexture(textureWidth, textureHeight, 0);
        transform.GetComponent<Camera>().targetTexture = rt;
        Texture2D tex = new Texture2D(textureWidth2, textureHeight2, TextureFormat.RGB24, false);


        transform.GetComponent<Camera>().Render();
        yield return new WaitForSeconds(0.1f);
        RenderTexture.active = rt;

        // The y origin is flipped against the outer height. With an outer height of 1000, an
        // offset y of 100 and an inner height of 600, the read starts at y = 300.
        tex.ReadPixels(new Rect(TexturePosition.x, textureHeight - (TexturePosition.y + textureHeight2), textureWidth2, textureHeight2), 0, 0);
        transform.GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);


        Texture2D newTex = Instantiate(tex);
        Destroy(tex);

        // With an inner rectangle of 800x600, the integer math gives 1024x768.
        TextureScale.Bilinear(newTex, 1024, 1024 * textureHeight2 / textureWidth2);

       

        bytes = newTex.EncodeToPNG();


   
        
        string finalPath = mainPath + "/" + cName + ".png";
        File.WriteAllBytes(finalPath, bytes);
        
        yield return new WaitForSeconds(0.1f);
        Debug.Log("CAPTURE " + finalPath);

   
        // Passes the scaled size along with newTex, which is not destroyed here because the
        // receiver keeps it.
        GameObject.Find("Main Camera").GetComponent<RoomSelect>().Captured(1024, 1024 * textureHeight2 / textureWidth2, newTex);

        yield return new WaitForSeconds(1.5f);
        bEnableCapture = true;

    }


   

}
