/*
 * Runs the room selection screen. On start it finds its panels by name, parks them off-screen and
 * loads each room's saved PNG snapshot into its button. Buttons open a room scene, go back to the
 * menu, or open the reset, share and info panels. These panels are shown by moving them to the
 * canvas origin and hidden by moving them to hidePos. Three flags record which panel is open so
 * Escape can close it. Every show or hide of the house blocks all raycasts on BlockAll for half a
 * second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class RoomSelect : MonoBehaviour {

    RectTransform     MenuResetConfirm;
	RectTransform 	  MenuShare;
    RectTransform     MenuInfo;
    RectTransform     DollHouse;
    GameObject        ButtonsHolder;
	public RectTransform DollHouseHolder;
    Text              txtInfo;

    /// <summary>
    /// Panels are hidden by parking them at this far off-canvas anchored position, not only by
    /// deactivating them; showing them moves them back to Vector2.zero.
    /// </summary>
    private Vector2 hidePos = new Vector2( 10000, 10000 );
    /// <summary>
    /// These three flags mirror which panel is on screen, and Update uses them to decide what
    /// Escape does.
    /// </summary>
    private bool bMenuShare;
    private bool bMenuReset;
    private bool bMenuInfo;
	/// <summary>
	/// Static, so it survives scene loads: only the first Awake in a session redirects to the
	/// splash scene.
	/// </summary>
	public  static bool bSplash = false;
	private Audio audio;

	public CanvasGroup BlockAll;
	public Image CapturedImage;

	void Awake () {
		if (!bSplash)
		{
			bSplash = true;
			Application.LoadLevel("splash");
		}
	}

    void Start () {
        MenuResetConfirm = GameObject.Find("MenuResetConfirm").GetComponent<RectTransform>();
        MenuShare       = GameObject.Find("MenuShare").GetComponent<RectTransform>();
        MenuInfo        = GameObject.Find("MenuInfo").GetComponent<RectTransform>();
        DollHouse       = GameObject.Find("DollHouse").GetComponent<RectTransform>();
        ButtonsHolder   = GameObject.Find("ButtonsHolder");

        MenuResetConfirm.anchoredPosition = hidePos;
        MenuShare.anchoredPosition = hidePos;
        MenuInfo.anchoredPosition = hidePos;
        txtInfo = GameObject.Find("txtInfo").GetComponent<Text>();
		audio = GameObject.Find("AUDIO").GetComponent<Audio>();
		SetScreenPositionAndScaleElements();

		// Input is blocked from the start and released by SetBlockAll after half a second, so taps
		// during scene setup are ignored.
		BlockAll.blocksRaycasts = true;
		StartCoroutine( SetBlockAll( 0.5f, false ) );
		
		// Clears the static room choice while this screen is shown; btnRoomClick sets it again
		// before leaving.
		Interfejs.SelectedRoom = 0;
		LoadRoomShots();
    }

    void Update () {
        // Escape closes whichever panel is flagged, checking share first, then reset, then info;
        // with none open it acts as Back and loads the menu scene.
        if( Input.GetKeyDown( KeyCode.Escape ) ) {
            
            if( this.bMenuShare ) {
                this.btnMenuShareCloseClick();
                    
            } else if( this.bMenuReset ) { 
                this.btnResetNoClick(); 
                        
            } else if( this.bMenuInfo ) { 
                this.btnInfoOKClick();

            } else {  
                this.btnBackClick();
            }
			audio.PlayBtnClick();
        }
    }
	
	public void LoadRoomShots(){
		// Rooms are numbered 1 to 4. For each saved roomN.png the snapshot becomes the sprite of
		// both btnRoomN and btnRoomNSC, while a room without a file keeps its current button look.
		for( int i=1; i<=4; i++ ) {
			Image img = GameObject.Find("btnRoom"+i).GetComponent<Image>();
			string imageFile = Application.persistentDataPath + "/DoolHouseSC/room"+i+".png";
			if( File.Exists( imageFile ) ) {
				byte[] fileData = File.ReadAllBytes( imageFile );
	    		Texture2D texture = new Texture2D( 512, 256 );
	    		texture.filterMode = FilterMode.Trilinear;
				// LoadImage replaces the 512x256 placeholder size with the PNG's own size; the
				// sprite then takes the 512x256 rectangle from the lower-left corner, with a
				// centered pivot and one pixel per unit.
				texture.LoadImage( fileData );
				Sprite sprite = Sprite.Create( texture, new Rect(0f,0f,512f,256f), new Vector2( .5f,.5f ), 1f );
				img.sprite = sprite;
				img.color = Color.white;

				Image imgShare = GameObject.Find("btnRoom"+i+"SC").GetComponent<Image>();
				imgShare.sprite = sprite;
				imgShare.color = Color.white;
			}
		}

	}	

    public void btnRoomClick( int selectedRoom ) {
		audio.PlayBtnClick();
        ClickCounter.ClickedOnBtn();
        ClickCounter.PlayRoom();
		// Stored in a static field because LoadLevel destroys this scene's objects; input is
		// blocked so a second tap cannot start another load.
		Interfejs.SelectedRoom = selectedRoom;
		BlockAll.blocksRaycasts = true;
        Application.LoadLevel( "igra" );
    }

    public void btnBackClick() {
		audio.PlayBtnClick();
        ClickCounter.ClickedOnBtn();
        ClickCounter.BackBtnIzborSoba();
		BlockAll.blocksRaycasts = true;
        Application.LoadLevel( "meni" );
    }
    public void btnResetClick() {
		audio.PlayBtnClick();
        ClickCounter.ClickedOnBtn();
        ClickCounter.ResetBtn();
        // The panel is activated and moved on screen, and the reset flag lets Escape cancel
        // through btnResetNoClick.
        MenuResetConfirm.gameObject.SetActive( true );
        MenuResetConfirm.anchoredPosition = Vector2.zero;
        this.bMenuReset = true;
        HideDollHouse();
    }
    public void btnResetYesClick() {
		audio.PlayBtnClick();
        ClickCounter.ClickedOnBtn();
        // show doll house
        ShowDollHouse();
		
		// Deletes each room's rd file and snapshot for rooms 1 to 4. A button is cleared to a
		// transparent empty image only when its snapshot existed, and missing files are skipped.
		for( int i=1; i<=4; i++ ) {
			if( File.Exists( Application.persistentDataPath + "/rd"+i+".dat" ) ) {
				File.Delete( Application.persistentDataPath + "/rd"+i+".dat" );
			}
			string imageFile = Application.persistentDataPath + "/DoolHouseSC/room"+i+".png";
			if( File.Exists( imageFile ) ) {
				Image img = GameObject.Find("btnRoom"+i).GetComponent<Image>();
				img.sprite = null;
				img.color = new Color( 0,0,0,0 );
				Image imgShare = GameObject.Find("btnRoom"+i+"SC").GetComponent<Image>();
				imgShare.sprite = null;
				imgShare.color = new Color( 0,0,0,0 );
				File.Delete( imageFile );
			}
		}
		// With the snapshots deleted, this reload finds no files and leaves the cleared buttons as
		// they are.
		LoadRoomShots();
        
        MenuResetConfirm.anchoredPosition = hidePos;
        MenuResetConfirm.gameObject.SetActive( false );
        this.bMenuReset = false;
        ShowDollHouse();
    }
    public void btnResetNoClick() {
		audio.PlayBtnClick();
        this.bMenuReset = false;
        ClickCounter.ClickedOnBtn();
        MenuResetConfirm.anchoredPosition = hidePos;
        MenuResetConfirm.gameObject.SetActive( false );
        ShowDollHouse();
    }

    public void btnShareHouseClick() {
		audio.PlayCameraClick();
        // Set before the capture starts so Escape closes the share panel; the panel itself appears
        // only when Captured runs.
        this.bMenuShare = true;
        ClickCounter.ClickedOnBtn();
        ClickCounter.JustSharedPhoto();
		GameObject.Find( "ScreenCaptureCam" ).GetComponent<CaptureCamHouse>().CaptureScreen();
    }
	
	/// <summary>
	/// Shows the captured texture: hides the house, brings the share panel on screen and builds a
	/// sprite of the full tw by th area with a centered pivot.
	/// </summary>
	public void Captured( int tw,int th,Texture2D texture){
		HideDollHouse();
		MenuShare.anchoredPosition = Vector2.zero;
		Sprite sprite = Sprite.Create( texture, new Rect(0f,0f, tw, th ), new Vector2( .5f,.5f ), 1f );
		CapturedImage.sprite = sprite;
	}

    public void btnSendCick() {
		audio.PlayBtnClick();

		// Shares the capture file expected at CAPTURE/doll_house.png under persistentDataPath,
		// then closes the share panel.
		Share.ShareScreenshot( Application.persistentDataPath + "/CAPTURE/doll_house.png" ); 

        MenuShare.anchoredPosition = hidePos;
        this.bMenuShare = false;
        ShowDollHouse();

    }
    public void btnSaveCick() {
		// Asks the current Android activity to run its Java method checkPermissionAndRun; any
		// exception is only logged, and the share panel stays open.
		try {
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject currentActivity = unityPlayer.GetStatic <AndroidJavaObject> ("currentActivity")) {
					currentActivity.Call ("checkPermissionAndRun");
				}
			}
		} catch {
			Debug.Log ("Error Contacting Android save image!");
		}
	}
	
	public void SaveImage(){
			audio.PlayBtnClick();

			// The target folder comes from Share, except on iOS where persistentDataPath is used.
			string path = Share.ReturnGalleryFolder();
			if( Application.platform == RuntimePlatform.IPhonePlayer ) {
				path = Application.persistentDataPath;
			}
			Debug.Log ("ok1");
			// With an empty folder nothing is moved and no message is shown, but the panel still
			// closes and the gallery refresh still runs.
			if( path != string.Empty ) {
				// Names the file with a timestamp whose hour uses the 12-hour hh format.
				path += "/doll_house_" + System.DateTime.Now.ToString( "yyyyMMdd_hhmmss" ) + ".png";
				string source_path = Application.persistentDataPath + "/CAPTURE/doll_house.png";
				try {
					// Moving, not copying, removes the capture from CAPTURE. Any exception from
					// the move, such as an existing target file, shows the error message instead.
					System.IO.File.Move( source_path, path );
					ShowMessageOK2();
				} catch( System.Exception e ) {
					Debug.Log (e.Message );
					ShowMessageError();
				}
			}
			MenuShare.anchoredPosition = hidePos;
			this.bMenuShare = false;
			ShowDollHouse();
			Share.RefreshGalleryFolder( path );
	}
	
    public void btnMenuShareCloseClick() {
		audio.PlayBtnClick();
        MenuShare.anchoredPosition = hidePos;
        this.bMenuShare = false;
        ShowDollHouse();
    }

    /// <summary>
    /// Each message method hides the house, then btnMenuShareCloseClick shows it again, so the info
    /// panel appears over a visible house with the share panel closed; bMenuInfo routes Escape to
    /// btnInfoOKClick.
    /// </summary>
    public void ShowMessageOK() {
        HideDollHouse();
		Debug.Log ("ok");
        btnMenuShareCloseClick();
        MenuInfo.anchoredPosition = Vector2.zero;
        bMenuInfo = true;
        txtInfo.text = "PICTURE SHARED SUCCESSFULLY!";
    }
    
	public void ShowMessageOK2() {
        HideDollHouse();
        btnMenuShareCloseClick();
        MenuInfo.anchoredPosition = Vector2.zero;
        bMenuInfo = true;
        txtInfo.text = "PICTURE SAVED SUCCESSFULLY!";
    }
    public void ShowMessageError() {
        HideDollHouse();
		Debug.Log ("err");
        btnMenuShareCloseClick();
        MenuInfo.anchoredPosition = Vector2.zero;
        bMenuInfo = true;
        txtInfo.text = "PROBLEM WITH SAVING PICTURE.";
    }
    /// <summary>
    /// Only moves the info panel away, because the house was already shown when the message opened.
    /// </summary>
    public void btnInfoOKClick() {
		audio.PlayBtnClick();
        MenuInfo.anchoredPosition = hidePos;
        this.bMenuInfo = false;
    }

    private void ShowDollHouse() {
        // Show and Hide toggle the buttons and the house together and block all input for half a
        // second through SetBlockAll, so a tap during the switch is ignored.
        ButtonsHolder.SetActive( true );
        DollHouse.gameObject.SetActive( true );
		BlockAll.blocksRaycasts = true;
		StartCoroutine( SetBlockAll( 0.5f, false ) );
    }
    private void HideDollHouse() {
		ButtonsHolder.SetActive( false );
        DollHouse.gameObject.SetActive( false );
		BlockAll.blocksRaycasts = true;
		StartCoroutine( SetBlockAll( 0.5f, false ) );
    }
	
	public void btnToggleBanner() {
		// RemoveAds flips between 0 and 2, and any nonzero value goes to 0; the banner and layout
		// are then refreshed.
		if( Shop.RemoveAds == 0 ) {
			Shop.RemoveAds = 2;
		} else {
			Shop.RemoveAds = 0;
		}
        GameObject.Find("ZenvirixBanner").GetComponent<ZenvirixBanner>().SetBanner();
		SetScreenPositionAndScaleElements();
	}
	public void SetScreenPositionAndScaleElements(){
		

			if (ZenvirixBanner.bBannerVisible || ZenvirixCMS.bannerVisible) {
				DollHouseHolder.anchoredPosition =new Vector2(0, 0);
			} else {
				DollHouseHolder.anchoredPosition =new Vector2(0, 0);
			}
	}
		
	/// <summary>
	/// Finds ForegroundBlockAll when BlockAll was not assigned, waits the given seconds, then sets
	/// blocksRaycasts to blockRays; overlapping runs each apply their own value when they finish.
	/// </summary>
	private IEnumerator SetBlockAll( float time, bool blockRays ) {
		if( BlockAll == null ) {
			BlockAll = GameObject.Find("ForegroundBlockAll").GetComponent<CanvasGroup>();
		}
		yield return new WaitForSeconds( time );
		BlockAll.blocksRaycasts = blockRays;
	}
}
