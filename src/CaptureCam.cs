/*
 * Renders this camera into an off-screen texture, scales the image and saves it as a PNG under the
 * app's persistent data folder. SetCam must run first: it widens the camera's viewport, places the
 * camera and works out the pixel size (tw, th) that every capture method uses. The two room
 * captures scale to 512x256 and write one file per selected room. CaptureScreen keeps the aspect
 * ratio at width 1024, writes a single file and passes the texture to Interfejs.Captured.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.SceneManagement;

public class CaptureCam : MonoBehaviour {
    string path;
    string mainPath;
    int tw;
    int th;
    public byte[] bytes;

	string cName="room";

    // Use this for initialization
    void Start () {
        // The folder is created once here, so captures can write into it without checking.
        path = Application.persistentDataPath + "/";

        mainPath = path+"DoolHouseSC";
        if(!Directory.Exists(mainPath)) {
            Directory.CreateDirectory(mainPath);
        }
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Sizes the viewport to span minX..maxX plus one main-camera width. For example, with a
    /// 1920x1080 screen, both orthographic sizes 5, minX 0 and maxX 20: camw = 17.78, imageW =
    /// 37.78, captureW = 17.78, so the rect width ratio is 2.125.
    /// </summary>
    public void SetCam(float minX, float maxX) {
        float wid = (float)Screen.width / Screen.height;

        float camw = 2 * Camera.main.orthographicSize * wid;

        float imageW = maxX - minX + camw;

        float captureW = (GetComponent<Camera>().orthographicSize * 2 * wid);
        float ratio = imageW / captureW;

        GetComponent<Camera>().rect = new Rect(0, 0, ratio, 1);
        // Centres the camera on the widened span (x = 0 - 8.89 + 18.89 = 10 in the example) and
        // offsets y by the difference in orthographic sizes.
        transform.position = new Vector3(minX - (camw / 2) + imageW / 2, GetComponent<Camera>().orthographicSize - Camera.main.orthographicSize, -10);


        Vector3 bottom = -Camera.main.WorldToScreenPoint(new Vector3(GetComponent<Camera>().orthographicSize * 2, imageW, 0));



        Vector3 top = -Camera.main.WorldToScreenPoint(new Vector3(0, 0, 0));
        // Subtracting two projected points gives a screen-space extent; th is taken from its x
        // component and tw from its y component.
        Vector3 final = top - bottom;
        th = (int)Mathf.Abs(final.x);
        tw = (int)Mathf.Abs(final.y);
    }

    public void CaptureScreenOnExit() {

        StartCoroutine(cCaptureScreenOnExit());
    }
    /// <summary>
    /// Runs as a coroutine so the 0.1 s pause between Render and ReadPixels can happen.
    /// </summary>
    IEnumerator cCaptureScreenOnExit() {
        RenderTexture rt = new RenderTexture(tw, th, 0);
        transform.GetComponent<Camera>().targetTexture = rt;
        Texture2D tex = new Texture2D(tw, th, TextureFormat.RGB24, false);
        transform.GetComponent<Camera>().Render();
        yield return new WaitForSeconds(0.1f);
        // ReadPixels reads from the active render target, so rt must be active before the read.
        RenderTexture.active = rt;

        tex.ReadPixels(new Rect(0, 0, tw, th), 0, 0);
        // Clearing both the target and the active texture returns the camera to drawing on screen.
        transform.GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);


        // Reads into a copy and destroys the original, so only newTex has to be cleaned up
        // afterwards.
        Texture2D newTex = Instantiate(tex);
        Destroy(tex);

        TextureScale.Bilinear(newTex, 512, 256);

        bytes = newTex.EncodeToPNG();
        Destroy(newTex);


        
        // Each selected room gets its own file, so a capture replaces that room's earlier image.
        string finalPath = mainPath + "/" + cName + Interfejs.SelectedRoom.ToString() + ".png";
        File.WriteAllBytes(finalPath, bytes);

    }

    /// <summary>
    /// Same steps as the exit capture, but finished within the call, with no wait between Render
    /// and ReadPixels.
    /// </summary>
    public void CaptureScreenOnPause() {
        RenderTexture rt = new RenderTexture(tw, th, 0);
        transform.GetComponent<Camera>().targetTexture = rt;
        Texture2D tex = new Texture2D(tw, th, TextureFormat.RGB24, false);
        transform.GetComponent<Camera>().Render();
        RenderTexture.active = rt;

        tex.ReadPixels(new Rect(0, 0, tw, th), 0, 0);
        transform.GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);


        Texture2D newTex = Instantiate(tex);
        Destroy(tex);

        TextureScale.Bilinear(newTex, 512, 256);

        bytes = newTex.EncodeToPNG();
        Destroy(newTex);



        string finalPath = mainPath+"/" + cName + Interfejs.SelectedRoom.ToString() + ".png";
        File.WriteAllBytes(finalPath, bytes);


    }

    public void CaptureScreen() {

        StartCoroutine(cCaptureScreen());
    }
    IEnumerator cCaptureScreen() {
        RenderTexture rt = new RenderTexture(tw, th, 0);
        transform.GetComponent<Camera>().targetTexture = rt;
        Texture2D tex = new Texture2D(tw, th, TextureFormat.RGB24, false);
        transform.GetComponent<Camera>().Render();
        yield return new WaitForSeconds(0.1f);
        RenderTexture.active = rt;

        tex.ReadPixels(new Rect(0, 0, tw, th), 0, 0);
        transform.GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);


        Texture2D newTex = Instantiate(tex);
        Destroy(tex);

        // Keeps the aspect ratio at width 1024. With integer math, tw 2000 and th 1000 give a
        // height of 512.
        TextureScale.Bilinear(newTex, 1024, 1024 * th / tw);


        if(!Directory.Exists(path + "CAPTURE")) {
            Directory.CreateDirectory(path + "CAPTURE");
        }

        bytes = newTex.EncodeToPNG();
        

        // Always the same file name, so each capture overwrites the last one.
        string finalPath = path + "CAPTURE/" + cName + ".png";
        File.WriteAllBytes(finalPath, bytes);

        yield return new WaitForSeconds(0.1f);

        // newTex is not destroyed here because Interfejs.Captured receives it and becomes its
        // owner.
        GameObject.Find("Main Camera").GetComponent<Interfejs>().Captured(tw, th, newTex);

    }


}
