/*
 * Runs a room screen, the counterpart of RoomSelect. On start it finds the room's parts by name and
 * parks the share panel off-screen. BtnClick's 2D button clicks leave the room, take a picture of it
 * or place the catalogue item of a menu button; a press on a placed item drags it until the release,
 * when Furniture drops it. Leaving, or the app going to the background, saves the room and its
 * snapshot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Interfejs : MonoBehaviour {

    /// <summary>
    /// The room being furnished, 1 to 4; RoomSelect sets it before it opens this scene, and
    /// Furniture and CaptureCam name the room's files by it.
    /// </summary>
    public static int SelectedRoom;

    Furniture         furniture;
    CaptureCam        captureCam;
    RectTransform     MenuShare;
    Image             CapturedImage;
    Camera            cam;
    /// <summary>
    /// The placed item under the pointer since the press, until the release drops it.
    /// </summary>
    Transform         dragItem;

    private Vector2 hidePos = new Vector2( 10000, 10000 );
    private bool bMenuShare;
    private Audio audio;

    void Start () {
        cam = GetComponent<Camera>();
        furniture = GameObject.Find("Furniture").GetComponent<Furniture>();
        captureCam = GameObject.Find("ScreenCaptureCam").GetComponent<CaptureCam>();
        audio = GameObject.Find("AUDIO").GetComponent<Audio>();
        MenuShare = GameObject.Find("MenuShare").GetComponent<RectTransform>();
        CapturedImage = GameObject.Find("CapturedImage").GetComponent<Image>();
        MenuShare.anchoredPosition = hidePos;

        // The room fits the view, so the main camera's x is both limits of the snapshot.
        captureCam.SetCam( cam.transform.position.x, cam.transform.position.x );
        BtnClick.OnBtnClick += OnBtnClick;
    }

    void OnDestroy () {
        BtnClick.OnBtnClick -= OnBtnClick;
    }

    void Update () {
        if( Input.GetKeyDown( KeyCode.Escape ) ) {
            if( this.bMenuShare ) {
                this.btnMenuShareCloseClick();
            } else {
                this.btnBackClick();
            }
        }

        // Furniture names each placed item ID*key; layer 12 is the one DropItem tests against the
        // delete circle.
        if( Input.GetMouseButtonDown( 0 ) ) {
            Collider2D coll = Physics2D.OverlapPoint( cam.ScreenToWorldPoint( Input.mousePosition ) );
            if( coll != null && coll.name.Contains( "*" ) ) {
                dragItem = coll.transform;
                dragItem.gameObject.layer = 12;
            }
        }
        if( dragItem != null ) {
            Vector3 pointer = cam.ScreenToWorldPoint( Input.mousePosition );
            dragItem.position = new Vector3( pointer.x, pointer.y, dragItem.position.z );
            if( Input.GetMouseButtonUp( 0 ) ) {
                furniture.DropItem( dragItem.name, dragItem );
                dragItem = null;
            }
        }
    }

    /// <summary>
    /// An item button lies under a holder named Menu and its number: 7 holds the wall tiles, 8 the
    /// floor tiles, the others furniture.
    /// </summary>
    void OnBtnClick( GameObject button ) {
        Transform holder = button.transform.parent;
        if( button.name == "btnBack" ) {
            btnBackClick();
        } else if( button.name == "btnCamera" ) {
            audio.PlayCameraClick();
            captureCam.CaptureScreen();
        } else if( holder != null && holder.name.StartsWith( "Menu" ) && MenuItems.mitd.ContainsKey( button.name ) ) {
            audio.PlayBtnClick();
            ClickCounter.ClickedOnBtn();
            furniture.CreateItem( button.name, int.Parse( holder.name.Substring( 4 ) ), button.transform.position );
        }
    }

    public void btnBackClick() {
        audio.PlayBtnClick();
        ClickCounter.ClickedOnBtn();
        ClickCounter.BackBtnIgra();
        furniture.Save();
        captureCam.CaptureScreenOnExit();
        StartCoroutine( LoadRoomSelect() );
    }

    // CaptureScreenOnExit writes the snapshot 0.1 seconds after it starts; the room select loads
    // once it is written, so that it shows the new snapshot.
    IEnumerator LoadRoomSelect() {
        yield return new WaitForSeconds( 0.2f );
        Application.LoadLevel( "izborSoba" );
    }

    void OnApplicationPause( bool pauseStatus ) {
        if( pauseStatus ) {
            furniture.Save();
            captureCam.CaptureScreenOnPause();
        }
    }

    /// <summary>
    /// Shows the room picture in the share panel. CaptureCam passes the size it captured before
    /// scaling, so the sprite takes the whole texture.
    /// </summary>
    public void Captured( int tw, int th, Texture2D texture ) {
        MenuShare.anchoredPosition = Vector2.zero;
        this.bMenuShare = true;
        CapturedImage.sprite = Sprite.Create( texture, new Rect( 0f, 0f, texture.width, texture.height ), new Vector2( .5f, .5f ), 1f );
    }

    public void btnSendClick() {
        audio.PlayBtnClick();
        Share.ShareScreenshot( Application.persistentDataPath + "/CAPTURE/room.png" );
        MenuShare.anchoredPosition = hidePos;
        this.bMenuShare = false;
    }

    public void btnMenuShareCloseClick() {
        audio.PlayBtnClick();
        MenuShare.anchoredPosition = hidePos;
        this.bMenuShare = false;
    }
}
