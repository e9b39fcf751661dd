/*
 * A room: Interfejs joining Furniture, CaptureCam, BtnClick and ScreenSize, then the rules they
 * rest on: the zones, the item cap, the room file and the bilinear scale.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Items are the scene objects whose names hold a * before their key. Placement is checked through
/// positions, z order and collider overlap with named zones.
/// </summary>
public class RoomTests : Game {
    static readonly Vector2 hidePos = new Vector2(10000, 10000);

    /// <summary>
    /// The 0.6 second wait lets the select screen take the click, and the 0.2 second wait lets the
    /// room load before the test looks at it.
    /// </summary>
    void OpenRoom(int room) {
        Run("load izborSoba", "wait 0.6", "click btnRoomClick " + room, "wait 0.2");
    }

    /// <summary>
    /// Returns null once no object ends with *key, which is how deletion is detected.
    /// </summary>
    static Transform Item(string key) {
        GameObject item = SceneManager.objects.FirstOrDefault(go => go.name.EndsWith("*" + key));
        return item == null ? null : item.transform;
    }

    static string ItemAt(string key) {
        Vector3 p = Item(key).position;
        return At(p.x, p.y);
    }

    /// <summary>
    /// Compares the axis-aligned bounds of both colliders, so touching means the boxes overlap, not
    /// the shapes.
    /// </summary>
    static bool Touches(Transform item, string zone) {
        return item.GetComponent<Collider2D>().bounds.Intersects(Find<Collider2D>(zone).bounds);
    }

    // An item tapped under Menu1 appears at the button's x and rests in front of the items before.
    [Fact]
    public void TappedItemButtonsPlaceItemsInFront() {
        OpenRoom(1);
        // At maps 1 world unit to 960/6.61, about 145.2 pixels. At(-3.75, 3.3) is pixel 415.4,
        // 1019.3, the painting's button, and At(-2.25, 3.3) is the clock's.
        Run("tap " + At(-3.75f, 3.3f), "wait 1", "tap " + At(-2.25f, 3.3f), "wait 1");
        Assert.Equal(-3.75f, Item("painting").position.x, 2);
        Assert.True(Touches(Item("painting"), "wallCollider"));
        // A smaller z is in front, so the later clock lies in front of the painting.
        Assert.True(Item("clock").position.z < Item("painting").position.z);
        Assert.True(Find<Audio>("AUDIO").BtnClick.isPlaying);
    }

    [Fact]
    public void TileButtonsSetTheWallAndFloor() {
        OpenRoom(1);
        // The tile buttons sit at y -3.35. The left one is expected to set wallEdit to wall2 and
        // the right one to set floorEdit to floor1.
        Run("tap " + At(-2.2f, -3.35f), "tap " + At(2.2f, -3.35f));
        Assert.Equal("wall2", Find<SpriteRenderer>("wallEdit").sprite.name);
        Assert.Equal("floor1", Find<SpriteRenderer>("floorEdit").sprite.name);
    }

    [Fact]
    public void DraggedItemSettlesInItsZoneInFront() {
        OpenRoom(1);
        Run("tap " + At(-3.75f, 3.3f), "wait 1", "tap " + At(-2.25f, 3.3f), "wait 1");
        // The painting is dropped low, at y -2.3. It is still expected to keep x 1, settle on the
        // wall zone without reaching the floor, move in front of the clock and end on layer 8.
        Run("drag " + ItemAt("painting") + " " + At(1f, -2.3f), "wait 1");
        Transform painting = Item("painting");
        Assert.Equal(1f, painting.position.x, 2);
        Assert.True(Touches(painting, "wallCollider"));
        Assert.False(Touches(painting, "floorCollider"));
        Assert.True(painting.position.z < Item("clock").position.z);
        Assert.Equal(8, painting.gameObject.layer);
    }

    [Fact]
    public void ItemDroppedOnTheDeleteCircleIsRemoved() {
        OpenRoom(1);
        Run("tap " + At(-3.75f, 3.3f), "wait 1");
        Vector3 bin = GameObject.Find("collDELETE").transform.position;
        Run("drag " + ItemAt("painting") + " " + At(bin.x, bin.y), "wait 0.5");
        Assert.Null(Item("painting"));
        Assert.True(Find<Animator>("collDELETE").GetBool("tDelete"));
        Assert.True(Find<Audio>("AUDIO").Delete.isPlaying);

        // An item still sliding into place is deleted as well.
        Run("tap " + At(0.75f, 3.3f), "drag " + At(0.75f, 0) + " " + At(bin.x, bin.y), "wait 0.5");
        Assert.Null(Item("rug"));
        // Deleting an item that is still moving must print no Furniture exception.
        Assert.DoesNotContain("Exception in Furniture", Output);
    }

    // Leaving saves the room and its snapshot; reopening it restores the tiles and the items at
    // their places and in their front-to-back order, and other rooms stay apart.
    [Fact]
    public void LeftRoomShowsItsSnapshotAndReopensAsItWas() {
        OpenRoom(2);
        Run("tap " + At(-2.2f, -3.35f), "tap " + At(-3.75f, 3.3f), "wait 1", "tap " + At(-2.25f, 3.3f), "wait 1");
        Run("drag " + ItemAt("painting") + " " + At(-1f, 0.8f), "wait 1");
        Vector3 painting = Item("painting").position, clock = Item("clock").position;
        // Escape leaves the room with one back-interstitial request and writes rd2.dat and a 512
        // by 256 snapshot. The select button shows that snapshot at once.
        Run("key Escape", "wait 0.5");
        Assert.Equal("izborSoba", Scene);
        Assert.Equal(new[] { ZenvirixCMS.INTERSTITIAL_BACK_ID }, ZenvirixCMS.Instance.requests);
        Assert.True(File.Exists(data + "/rd2.dat"));
        Texture2D snapshot = Png(data + "/DoolHouseSC/room2.png");
        Assert.Equal((512, 256), (snapshot.width, snapshot.height));
        Assert.Equal(512, Find<Image>("btnRoom2").sprite.texture.width);

        // Reopening room 2 is expected to give back the wall tile and the exact positions taken
        // before leaving.
        Run("wait 0.6", "click btnRoomClick 2", "wait 0.2");
        Assert.Equal("wall2", Find<SpriteRenderer>("wallEdit").sprite.name);
        Assert.Equal(painting, Item("painting").position);
        Assert.Equal(clock, Item("clock").position);
        Run("tap " + At(-6, 3.3f), "wait 0.5");
        // Room 3 has neither room 2's painting nor its wall tile, so each room keeps its own data.
        OpenRoom(3);
        Assert.Null(Item("painting"));
        Assert.Equal("blank", Find<SpriteRenderer>("wallEdit").sprite.name);
    }

    [Fact]
    public void PauseSavesTheRoomAtOnce() {
        OpenRoom(4);
        // Pause writes rd4.dat and the 512-wide snapshot while the room stays open.
        Run("tap " + At(-3.75f, 3.3f), "wait 1", "pause");
        Assert.True(File.Exists(data + "/rd4.dat"));
        Assert.Equal(512, Png(data + "/DoolHouseSC/room4.png").width);
    }

    [Fact]
    public void CameraButtonCapturesTheRoomForSharing() {
        OpenRoom(1);
        Run("tap " + At(6, 3.3f), "wait 0.3");
        Assert.True(Find<Audio>("AUDIO").CameraClick.isPlaying);
        Assert.Equal(1024, Png(data + "/CAPTURE/room.png").width);
        Assert.Equal(1024, Find<Image>("CapturedImage").sprite.texture.width);
        Assert.Equal(Vector2.zero, Find<RectTransform>("MenuShare").anchoredPosition);
        Run("click btnSendClick");
        Assert.Contains("share sheet: " + data + "/CAPTURE/room.png", Output);
        Assert.Equal(hidePos, Find<RectTransform>("MenuShare").anchoredPosition);
        // With the share panel open, Escape only hides it and the scene stays igra, unlike the
        // Escape at the room's end, which leaves.
        Run("tap " + At(6, 3.3f), "wait 0.3", "key Escape", "wait 0.5");
        Assert.Equal(hidePos, Find<RectTransform>("MenuShare").anchoredPosition);
        Assert.Equal("igra", Scene);
    }

    // A press animates the button; a release elsewhere only resets it. The corner markers follow
    // the view, which ScreenSize sizes to the screen.
    [Fact]
    public void ButtonReleasedElsewhereDoesNotClick() {
        OpenRoom(1);
        // For a 1920 by 1080 screen the orthographic half height is 6.61 * 1080 / 1920, about
        // 3.718. The corner markers sit at x -6.61 and 6.61 and at that height.
        Assert.Equal(6.61f * 1080 / 1920, Camera.main.orthographicSize, 4);
        Assert.Equal(-6.61f, GameObject.Find("LevoGore").transform.position.x, 3);
        Assert.Equal(6.61f * 1080 / 1920, GameObject.Find("LevoGore").transform.position.y, 3);
        Assert.Equal(6.61f, GameObject.Find("DesnoDole").transform.position.x, 3);
        // Pixel 1869, 1019 is about world 6.26, 3.3, on btnCamera. The release at the centre,
        // world 0, 0, resets its animator, and the wait shows that no capture was taken.
        Input.mousePosition = new Vector3(1869, 1019, 0);
        Input.mouseDown = true;
        Host.Frames(1);
        Assert.True(Find<Animator>("btnCamera").GetBool("bBtnDown"));
        Input.mousePosition = new Vector3(960, 540, 0);
        Input.mouseUp = true;
        Host.Frames(1);
        Assert.False(Find<Animator>("btnCamera").GetBool("bBtnDown"));
        Run("wait 0.3");
        Assert.False(File.Exists(data + "/CAPTURE/room.png"));
    }

    // Each item starts over the left wall at y 0 and slides until it rests by its RoomPosition.
    [Theory]
    [InlineData("painting", "wallCollider", "floorCollider ceilingCollider")]
    [InlineData("clock", "wallCollider", "middleCollider floorCollider")]
    [InlineData("table", "floorCollider", "bottomCollider")]
    [InlineData("rug", "floorCollider", "middleCollider wallCollider bottomCollider")]
    [InlineData("lamp", "wallCollider floorCollider", "ceilingCollider bottomCollider")]
    [InlineData("chandelier", "ceilingCollider", "menuCollider")]
    public void ItemRestsInItsZone(string key, string touched, string avoided) {
        OpenRoom(1);
        // The item is made directly, skipping its button, and gets 2 seconds to slide. The further
        // 0.5 seconds checks that it has stopped moving.
        Find<Furniture>("Furniture").CreateItem(key, 1, new Vector3(-6.1f, 3.3f, 0));
        Run("wait 2");
        Transform item = Item(key);
        Vector3 rest = item.position;
        Run("wait 0.5");
        Assert.Equal(rest, item.position);
        foreach (string zone in touched.Split(' ')) Assert.True(Touches(item, zone), key + " off " + zone);
        // The side wall colliders are added to every case, so no item may rest against either
        // side.
        foreach (string zone in (avoided + " leftWallCollider rightWallCollider").Split(' ')) Assert.False(Touches(item, zone), key + " on " + zone);
    }

    [Fact]
    public void RoomTakesFiftyItemsAndNoUnknownKey() {
        OpenRoom(1);
        Furniture furniture = Find<Furniture>("Furniture");
        // Fifty items fit. The fifty-first item, and any unknown key such as sofa, make CreateItem
        // return false without adding an object.
        for (int i = 0; i < 50; i++) Assert.True(furniture.CreateItem("table", 1, new Vector3()));
        Assert.False(furniture.CreateItem("table", 1, new Vector3()));
        Assert.False(furniture.CreateItem("sofa", 1, new Vector3()));
        Assert.Equal(50, SceneManager.objects.Count(go => go.name.Contains('*')));
    }

    [Fact]
    public void RoomFileOfAnotherTypeIsRefused() {
        // An rd1.dat holding an ArrayList in place of room data must be reported on the console
        // with this exception message.
        using (FileStream file = File.Create(data + "/rd1.dat")) new BinaryFormatter().Serialize(file, new System.Collections.ArrayList { "x" });
        OpenRoom(1);
        Assert.Contains("Exception in Furniture.coroutine: SerializationException: Unexpected type in room data", Output);
    }

    // The corners keep their colours and every new pixel blends its neighbours.
    [Fact]
    public void BilinearScaleBlendsNeighbours() {
        Texture2D texture = new Texture2D(2, 2);
        // GetPixels runs row by row from the bottom: black and white on the bottom row, then red
        // and blue above.
        texture.SetPixels(new[] { new Color(0, 0, 0), new Color(1, 1, 1), new Color(1, 0, 0), new Color(0, 0, 1) });
        TextureScale.Bilinear(texture, 3, 3);
        Color[] pixels = texture.GetPixels();
        Assert.Equal((3, 3), (texture.width, texture.height));
        Assert.Equal(new Color(0, 0, 0), pixels[0]);
        Assert.Equal(new Color(0, 0, 1), pixels[8]);
        // pixels[1] lies midway between black and white, so 0.5 in each channel. pixels[4], the
        // centre, averages all four: red (0+1+1+0)/4 = 0.5, green (0+1+0+0)/4 = 0.25, blue
        // (0+1+0+1)/4 = 0.5.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), pixels[1]);
        Assert.Equal(new Color(0.5f, 0.25f, 0.5f), pixels[4]);
    }
}
