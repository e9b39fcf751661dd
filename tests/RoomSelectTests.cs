/*
 * The room select screen: RoomSelect with its panels, CaptureCamHouse, the save-picture dialog and
 * the banner.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts on the room select screen. A shown panel is expected at anchored position zero
/// and a hidden one at hidePos. ZenvirixCMS requests list the interstitial ids asked for since the
/// base constructor cleared them.
/// </summary>
public class RoomSelectTests : Game {
    static readonly Vector2 hidePos = new Vector2(10000, 10000);

    [Fact]
    public void FirstLoadGoesToTheSplashAndTheNextShowsTheRoomSelect() {
        // The base constructor sets bSplash to true so the other tests skip the splash. Clearing
        // it sends the first load of izborSoba to splash, and the second load is expected to reach
        // izborSoba itself.
        RoomSelect.bSplash = false;
        Run("load izborSoba");
        Assert.Equal("splash", Scene);
        Run("load izborSoba");
        Assert.Equal("izborSoba", Scene);
        Assert.NotNull(GameObject.Find("ButtonsHolder"));
    }

    [Fact]
    public void SavedSnapshotsShowOnTheirButtons() {
        // The snapshot is written before the screen loads, so it is read at load time. room2 gets
        // a 512-wide picture shared by btnRoom2 and btnRoom2SC, while room1, with no file, keeps
        // the sprite named blank.
        Directory.CreateDirectory(data + "/DoolHouseSC");
        File.WriteAllBytes(data + "/DoolHouseSC/room2.png", new Texture2D(512, 256).EncodeToPNG());
        Run("load izborSoba");
        Assert.Equal(512, Find<Image>("btnRoom2").sprite.texture.width);
        Assert.Same(Find<Image>("btnRoom2").sprite, Find<Image>("btnRoom2SC").sprite);
        Assert.Equal("blank", Find<Image>("btnRoom1").sprite.name);
    }

    [Fact]
    public void RoomButtonOpensTheRoomOnceTheScreenTakesInput() {
        // Right after the load a click only prints blocked and the scene stays izborSoba. After
        // 0.6 seconds the same click opens igra and sets Interfejs.SelectedRoom to 3.
        Run("click btnRoomClick 3");
        Assert.Contains("blocked", Output);
        Assert.Equal("izborSoba", Scene);
        Run("wait 0.6", "click btnRoomClick 3");
        Assert.Equal("igra", Scene);
        Assert.Equal(3, Interfejs.SelectedRoom);
        Assert.True(Find<Audio>("AUDIO").BtnClick.isPlaying);
    }

    [Fact]
    public void BackAndEscapeOpenTheMenuWithTheBackInterstitial() {
        Run("wait 0.6", "click btnBackClick");
        Assert.Equal("meni", Scene);
        Run("load izborSoba", "wait 0.6", "key Escape");
        Assert.Equal("meni", Scene);
        // The button and the Escape key each add INTERSTITIAL_BACK_ID once, so two exits give
        // exactly two requests.
        Assert.Equal(new[] { ZenvirixCMS.INTERSTITIAL_BACK_ID, ZenvirixCMS.INTERSTITIAL_BACK_ID }, ZenvirixCMS.Instance.requests);
    }

    [Fact]
    public void ResetDeletesTheRoomsAndClearsTheirButtons() {
        Directory.CreateDirectory(data + "/DoolHouseSC");
        File.WriteAllBytes(data + "/DoolHouseSC/room1.png", new Texture2D(512, 256).EncodeToPNG());
        File.WriteAllText(data + "/rd1.dat", "");
        // Opening the confirm panel asks for the reset interstitial. Confirming deletes both
        // rd1.dat and the room1 snapshot, empties btnRoom1, makes btnRoom1SC fully transparent and
        // destroys the panel instead of moving it to hidePos.
        Run("load izborSoba", "wait 0.6", "click btnResetClick");
        Assert.Equal(Vector2.zero, Find<RectTransform>("MenuResetConfirm").anchoredPosition);
        Assert.Equal(new[] { ZenvirixCMS.INTERSTITIAL_RESET_ID }, ZenvirixCMS.Instance.requests);
        Run("wait 0.6", "click btnResetYesClick");
        Assert.False(File.Exists(data + "/rd1.dat"));
        Assert.False(File.Exists(data + "/DoolHouseSC/room1.png"));
        Assert.Null(Find<Image>("btnRoom1").sprite);
        Assert.Equal(0, Find<Image>("btnRoom1SC").color.a);
        Assert.Null(GameObject.Find("MenuResetConfirm"));
    }

    [Fact]
    public void ShareHouseCapturesThePictureAndSendsIt() {
        // The 0.3 second wait lets the capture finish, so the 1024-wide picture is already under
        // CAPTURE and in CapturedImage when the share panel opens.
        Run("wait 0.6", "click btnShareHouseClick", "wait 0.3");
        Assert.Equal(1024, Png(data + "/CAPTURE/doll_house.png").width);
        Assert.Equal(1024, Find<Image>("CapturedImage").sprite.texture.width);
        Assert.Equal(Vector2.zero, Find<RectTransform>("MenuShare").anchoredPosition);
        Run("wait 0.6", "click btnSendCick");
        // Sending prints a share sheet line with the picture path and hides the panel; the success
        // text is checked only after ShowMessageOK.
        Assert.Contains("share sheet: " + data + "/CAPTURE/doll_house.png", Output);
        Assert.Equal(hidePos, Find<RectTransform>("MenuShare").anchoredPosition);
        Run("wait 0.6", "click ShowMessageOK");
        Assert.Equal("PICTURE SHARED SUCCESSFULLY!", Find<Text>("txtInfo").text);
    }

    [Fact]
    public void SaveMovesThePictureToTheGalleryOrSaysItCannot() {
        // A successful save moves the capture, leaving CAPTURE/doll_house.png gone and exactly one
        // doll_house_*.png in Gallery.
        Run("wait 0.6", "click btnShareHouseClick", "wait 1", "click btnSaveCick");
        Assert.False(File.Exists(data + "/CAPTURE/doll_house.png"));
        Assert.Single(Directory.GetFiles(data + "/Gallery", "doll_house_*.png"));
        Assert.Equal("PICTURE SAVED SUCCESSFULLY!", Find<Text>("txtInfo").text);
        Run("wait 0.6", "click btnInfoOKClick");
        Assert.Equal(hidePos, Find<RectTransform>("MenuInfo").anchoredPosition);
        // With the capture already moved, a second save shows the problem message and reopens
        // MenuInfo.
        Run("click btnSaveCick");
        Assert.Equal("PROBLEM WITH SAVING PICTURE.", Find<Text>("txtInfo").text);
        Assert.Equal(Vector2.zero, Find<RectTransform>("MenuInfo").anchoredPosition);
    }

    [Fact]
    public void SavePictureDialogSavesOnlyOnYes() {
        DialogSavePictureManager manager = Find<DialogSavePictureManager>("DialogSavePictureManager");
        // SetState true opens the dialog. SetResult false closes it and leaves the capture in
        // place, while SetResult true closes it and puts the picture into Gallery.
        Run("wait 0.6", "click btnShareHouseClick", "wait 1", "click SetState true");
        Assert.True(manager.bDialogOpen);
        Run("click SetResult false");
        Assert.False(manager.bDialogOpen);
        Assert.True(File.Exists(data + "/CAPTURE/doll_house.png"));
        Run("click SetState true", "click SetResult true");
        Assert.False(manager.bDialogOpen);
        Assert.Single(Directory.GetFiles(data + "/Gallery"));
    }

    [Fact]
    public void BannerToggleRemovesTheBannerAndTheInterstitials() {
        Assert.True(ZenvirixBanner.bBannerVisible);
        // The toggle sets Shop.RemoveAds to 2 and hides the banner. After that, reset, Escape and
        // back reach meni with no interstitial request, and a second toggle puts RemoveAds back to
        // 0 and shows the banner again.
        Run("wait 0.6", "click btnToggleBanner");
        Assert.Equal(2, Shop.RemoveAds);
        Assert.False(ZenvirixBanner.bBannerVisible);
        Run("click btnResetClick", "key Escape", "wait 0.6", "click btnBackClick");
        Assert.Equal("meni", Scene);
        Assert.Empty(ZenvirixCMS.Instance.requests);
        Run("load izborSoba", "wait 0.6", "click btnToggleBanner");
        Assert.Equal(0, Shop.RemoveAds);
        Assert.True(ZenvirixBanner.bBannerVisible);
    }

    // Escape closes the share panel first, then the reset panel, then the message, then goes back.
    [Fact]
    public void EscapeClosesTheOpenPanelsInOrderBeforeGoingBack() {
        // Opens the reset panel, the message and the share panel in turn, so all three are open
        // when the first Escape arrives.
        Run("wait 0.6", "click btnResetClick", "wait 0.6", "click ShowMessageOK", "wait 0.6", "click btnShareHouseClick", "wait 0.3");
        Run("key Escape");
        Assert.Equal(hidePos, Find<RectTransform>("MenuShare").anchoredPosition);
        Assert.NotNull(GameObject.Find("MenuResetConfirm"));
        Run("key Escape");
        Assert.Null(GameObject.Find("MenuResetConfirm"));
        Assert.Equal(Vector2.zero, Find<RectTransform>("MenuInfo").anchoredPosition);
        Run("key Escape");
        Assert.Equal(hidePos, Find<RectTransform>("MenuInfo").anchoredPosition);
        Assert.Equal("izborSoba", Scene);
        Run("key Escape");
        Assert.Equal("meni", Scene);
    }
}
