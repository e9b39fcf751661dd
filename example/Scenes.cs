/*
 * Builds the scenes the scripts expect, doing the part of the engine's scene files: the objects and
 * names the scripts find, their components, and the public fields wired as a scene wires them.
 * Blank textures stand where a scene holds art. The tests build the same scenes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes {
    public static void Register() {
        Add("izborSoba", IzborSoba);
        Add("splash", Splash);
        Add("meni", Meni);
        Add("igra", Igra);
    }

    static void Add(string name, Action build) {
        // Assigning by key lets a second Add of a name replace the first. Each build prints the
        // scene name first, so the output marks every load.
        SceneManager.builders[name] = () => {
            Console.WriteLine("scene: " + name);
            build();
        };
    }

    // Room select: the house (world units: -6..6 by -3..3) and its buttons, panels and cameras.
    public static void IzborSoba() {
        Camera main = Cam("Main Camera", 5f);
        RoomSelect roomSelect = main.gameObject.AddComponent<RoomSelect>();
        Cam("ScreenCaptureCam", 5f).gameObject.AddComponent<CaptureCamHouse>();
        AddAudio();
        Obj("ZenvirixBanner").AddComponent<ZenvirixBanner>();
        Ui("UIHolder");
        // The holder is made first so that the house can be its child; the field is wired here as
        // a scene's inspector would wire it.
        roomSelect.DollHouseHolder = (RectTransform)Ui("DollHouseHolder").transform;
        Transform house = Ui("DollHouse", roomSelect.DollHouseHolder).transform;
        Transform buttons = Ui("ButtonsHolder").transform;
        // Each room has a snapshot image in the house and a button under ButtonsHolder; every
        // Blank call makes its own texture.
        for (int i = 1; i <= 4; i++) {
            Ui("btnRoom" + i + "SC", house).AddComponent<Image>().sprite = Blank();
            Ui("btnRoom" + i, buttons).AddComponent<Image>().sprite = Blank();
        }
        Ui("MenuResetConfirm");
        roomSelect.CapturedImage = Ui("CapturedImage", Ui("MenuShare").transform).AddComponent<Image>();
        Ui("txtInfo", Ui("MenuInfo").transform).AddComponent<Text>();
        // Host.Click finds this object by name and refuses clicks while its CanvasGroup blocks
        // raycasts.
        roomSelect.BlockAll = Ui("ForegroundBlockAll").AddComponent<CanvasGroup>();
        // Corner markers: the house corners, then the capture ones, a 10 by 5 unit area around the
        // same centre.
        Obj("BottomLeft", null, -6, -3);
        Obj("TopRight", null, 6, 3);
        Obj("BottomLeftCapture", null, -5, -2.5f);
        Obj("TopRightCapture", null, 5, 2.5f);
        Obj("DialogSavePictureManager").AddComponent<DialogSavePictureManager>();
        Ui("DialogSavePicture").AddComponent<DialogBackPressResult>();
    }

    public static void Splash() {
        Obj("CrossPromotion").AddComponent<CrossPromotion>();
    }

    // Menu: the offer-wall popup (hidden until shown) and the interstitial popup with its
    // built-in pictures and links.
    public static void Meni() {
        Transform popUps = Ui("PopUps", Ui("Canvas").transform).transform;
        GameObject offerWall = Ui("PopUpCrossPromotionOfferWall", popUps);
        // Path makes the chain AnimationHolder/Body/ContentHolder/ContentBg inside the offer wall,
        // and the scroll view becomes the child of its last link.
        GameObject scrollView = Ui("ScrollView", Path(offerWall.transform, "AnimationHolder/Body/ContentHolder/ContentBg"));
        DynamicScrollView list = scrollView.AddComponent<DynamicScrollView>();
        list.gridLayout = scrollView.AddComponent<GridLayoutGroup>();
        list.scrollRect = scrollView.AddComponent<ScrollRect>();
        list.scrollContent = (RectTransform)scrollView.transform;
        // The item template: child 1 holds the icon and child 2 the name, as CrossPromotion reads them.
        list.item = Ui("OfferWallItem");
        list.item.AddComponent<OfferWallLink>();
        Ui("Background", list.item.transform).AddComponent<Image>();
        Ui("Icon", list.item.transform).AddComponent<RawImage>();
        Ui("Name", list.item.transform).AddComponent<Text>();
        // Both start inactive; Host's show and print still find them, since Any also searches
        // inactive objects.
        list.item.SetActive(false);
        offerWall.SetActive(false);

        // Path always makes new objects, so this chain also builds PopUpInterstitial itself.
        GameObject picture = Ui("InterstitialPicture", Path(popUps, "PopUpInterstitial/AnimationHolder/Body/ContentHolder"));
        picture.AddComponent<RawImage>();
        InterstitialLink link = picture.AddComponent<InterstitialLink>();
        link.startInterstitial = new Texture2D(192, 108) { name = "builtinStart" };
        link.exitInterstitial = new Texture2D(192, 108) { name = "builtinExit" };
        link.startInterstitialLink = "https://store.example/details?id=com.example.bakery";
        link.exitInterstitialLink = "https://store.example/details?id=com.example.dressup";
    }

    // A room: the view spans x -6.61..6.61 and y -3.72..3.72 once ScreenSize has run. The zones lie
    // on layer 2, with the wall above the floor, the middle strip across their seam, the ceiling
    // above the wall, the menu bar at the top and the bottom bar below the floor.
    public static void Igra() {
        Camera main = Cam("Main Camera", 5f);
        main.gameObject.AddComponent<ScreenSize>();
        main.gameObject.AddComponent<BtnClick>();
        main.gameObject.AddComponent<Interfejs>();
        // 3.72 is 6.61 × 1080 / 1920; the camera's width formula multiplies it by 1920 / 1080 and
        // gives back a half width of 6.61, the room's full span. The screen size must be set
        // before this runs.
        Cam("ScreenCaptureCam", 6.61f * Screen.height / Screen.width).gameObject.AddComponent<CaptureCam>();
        AddAudio();
        Obj("Furniture").AddComponent<Furniture>();
        // Zone takes the centre and then the size. The wall at 0.85 with height 2.7 spans
        // -0.5..2.2, the floor -3..-0.5, and the middle -0.8..0.2 across their seam. The ceiling
        // spans 2.2..2.9, the menu bar 2.9..3.7 and the bottom bar -3.7..-3.0.
        Zone("menuCollider", 0, 3.3f, 13.3f, 0.8f);
        Zone("ceilingCollider", 0, 2.55f, 10, 0.7f);
        Zone("wallCollider", 0, 0.85f, 10, 2.7f);
        Zone("middleCollider", 0, -0.3f, 10, 1);
        Zone("floorCollider", 0, -1.75f, 10, 2.5f);
        Zone("bottomCollider", 0, -3.35f, 13.3f, 0.7f);
        // Side strips: the left wall spans -6.6..-5.0 and the right 5.0..6.6; menuColliderLeft
        // spans -6.6..-6.0, over the left one's outer part.
        Zone("leftWallCollider", -5.8f, 0, 1.6f, 7.5f);
        Zone("rightWallCollider", 5.8f, 0, 1.6f, 7.5f);
        Zone("menuColliderLeft", -6.3f, 0, 0.6f, 7.5f);
        GameObject delete = Obj("collDELETE");
        delete.layer = 2;
        delete.AddComponent<CircleCollider2D>().radius = 0.6f;
        delete.AddComponent<Animator>();
        Obj("wallEdit", null, 0, 0.85f).AddComponent<SpriteRenderer>().sprite = Blank();
        Obj("floorEdit", null, 0, -1.75f).AddComponent<SpriteRenderer>().sprite = Blank();
        Obj("LevoGore");
        Obj("LevoDole");
        Obj("DesnoDole");
        // These two have no holder; Interfejs tells them apart by name alone.
        Button("btnBack", null, -6, 3.3f);
        Button("btnCamera", null, 6, 3.3f);
        string[] furniture = { "painting", "clock", "table", "rug", "lamp", "chandelier" };
        Transform menu1 = Obj("Menu1").transform;
        // Item buttons sit every 1.5 units along the menu bar, from -3.75 to 3.75; the holder's
        // number, 1, is what Interfejs passes on for them.
        for (int i = 0; i < furniture.Length; i++) {
            Button(furniture[i], menu1, -3.75f + 1.5f * i, 3.3f);
        }
        Transform menu7 = Obj("Menu7").transform;
        // The tiles sit in the bottom bar: wall tiles under Menu7 and floor tiles under Menu8, the
        // numbers Interfejs reads for them.
        Button("wall1", menu7, -3f, -3.35f);
        Button("wall2", menu7, -2.2f, -3.35f);
        Transform menu8 = Obj("Menu8").transform;
        Button("floor1", menu8, 2.2f, -3.35f);
        Button("floor2", menu8, 3f, -3.35f);
        Ui("CapturedImage", Ui("MenuShare").transform).AddComponent<Image>();
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0) {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Ui(string name, Transform parent = null) {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Each segment makes a new child of the one before, and the deepest one is returned.
    /// </summary>
    static Transform Path(Transform parent, string path) {
        foreach (string name in path.Split('/')) parent = Ui(name, parent).transform;
        return parent;
    }

    static Camera Cam(string name, float orthographicSize) {
        GameObject go = Obj(name);
        // z -10 puts the camera in front of the objects, which all lie at z 0. Only the one named
        // Main Camera gets the tag that Camera.main looks for.
        go.transform.position = new Vector3(0, 0, -10);
        if (name == "Main Camera") go.tag = "MainCamera";
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = orthographicSize;
        return cam;
    }

    /// <summary>
    /// Both IzborSoba and Igra call this, so each scene gets its own AUDIO with four sources and
    /// its own ClickCounter.
    /// </summary>
    static void AddAudio() {
        GameObject go = Obj("AUDIO");
        Audio audio = go.AddComponent<Audio>();
        audio.Loop01 = go.AddComponent<AudioSource>();
        audio.Loop01.volume = 0.6f;
        audio.BtnClick = go.AddComponent<AudioSource>();
        audio.Delete = go.AddComponent<AudioSource>();
        audio.CameraClick = go.AddComponent<AudioSource>();
        Obj("ClickCounter").AddComponent<ClickCounter>();
    }

    static Sprite Blank() {
        // Each call makes a new 4x4 texture and uses the whole of it as the sprite's rect, at 100
        // pixels a unit: 0.04 units square.
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100f);
        sprite.name = "blank";
        return sprite;
    }

    static void Zone(string name, float x, float y, float width, float height) {
        GameObject go = Obj(name, null, x, y);
        go.layer = 2;
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    // A 2D button: tagged "button", with its animator, and its collider on a child.
    static void Button(string name, Transform holder, float x, float y) {
        GameObject button = Obj(name, holder, x, y);
        button.tag = "button";
        button.AddComponent<Animator>();
        // The child collider is 0.6 units square and is set at the button's own x and y.
        Obj("collider", button.transform, x, y).AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
    }
}
