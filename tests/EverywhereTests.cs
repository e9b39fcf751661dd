/*
 * What every scene shares: the sound, the cross-promotion (against the server stand-in in
 * stubs/crosspromo, served on 127.0.0.1), the promoted apps' links and the ad SDK's version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a fresh instance for each test, and each test drives the game through the inherited
/// Run commands.
/// </summary>
public class EverywhereTests : Game {
    /// <summary>
    /// Both paths are searched below Canvas with Transform.Find, which matches by name whether or
    /// not a level is active.
    /// </summary>
    const string picture = "PopUps/PopUpInterstitial/AnimationHolder/Body/ContentHolder/InterstitialPicture";
    const string scrollView = "PopUps/PopUpCrossPromotionOfferWall/AnimationHolder/Body/ContentHolder/ContentBg/ScrollView";

    /// <summary>
    /// CrossPromotion keeps its lists and flags in static fields that outlive a test, so each test
    /// empties them before it starts.
    /// </summary>
    public EverywhereTests() {
        CrossPromotion.ListGamesOfferWall.Clear();
        CrossPromotion.ListGamesInterstitial.Clear();
        CrossPromotion.hasData = CrossPromotion.hasDataInterstitial = false;
        CrossPromotion.offerwallInitialized = CrossPromotion.interstitialInitialized = false;
    }

    /// <summary>
    /// GameObject.Find gives only an active object, so this throws NullReferenceException while the
    /// Canvas is inactive or absent.
    /// </summary>
    static Transform Canvas { get { return GameObject.Find("Canvas").transform; } }

    // Loads the splash, where CrossPromotion asks the server, and waits for both answers.
    void LoadCrossPromotion() {
        RoomSelect.bSplash = false;
        Run("load izborSoba");
        // The constructor cleared both flags, so this waits for the answers to this load rather
        // than an earlier one.
        WaitFor(() => CrossPromotion.offerwallInitialized && CrossPromotion.interstitialInitialized);
    }

    [Fact]
    public void MusicFadesInAndSoundChoicesRestoreAndLast() {
        Audio audio = Find<Audio>("AUDIO");
        Assert.True(audio.Loop01.isPlaying);
        Assert.True(audio.Loop01.volume < 0.2f);
        Run("wait 1.5");
        Assert.Equal(0.6f, audio.Loop01.volume);
        // Clicking FXOff twice checks that a repeated off keeps the volume at 0 rather than
        // toggling it back on.
        Run("click MusicOff", "click FXOff", "click FXOff");
        Assert.Equal(0, audio.Loop01.volume);
        Assert.Equal(0, audio.CameraClick.volume);
        Run("click FXOn");
        Assert.Equal(1, audio.CameraClick.volume);

        // Restarting with the same data must bring the choices back: after the fade time the music
        // is still at 0 and the effects are at 1.
        Host.Start(data);
        audio = Find<Audio>("AUDIO");
        Run("wait 1.5");
        Assert.Equal(0, audio.Loop01.volume);
        Assert.Equal(1, audio.BtnClick.volume);
        Run("click MusicOff", "click MusicOn");
        Assert.Equal(0.6f, audio.Loop01.volume);
    }

    [Fact]
    public void CrossPromotionFillsTheOfferWallAndInterstitialsFromTheServer() {
        // The loop climbs from the test binary's folder until one holds stubs/crosspromo; if none
        // does, root ends up null and Path.Combine throws ArgumentNullException.
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs/crosspromo"))) root = Path.GetDirectoryName(root);
        using (Process server = Process.Start(new ProcessStartInfo("python3", "-m http.server 8765 --bind 127.0.0.1 --directory " + Path.Combine(root, "stubs/crosspromo")) { RedirectStandardError = true })) {
            try {
                // TcpClient's constructor connects and throws SocketException while nothing
                // listens, so this returns true once the server accepts.
                WaitFor(() => { try { new TcpClient("127.0.0.1", 8765).Dispose(); return true; } catch (SocketException) { return false; } });
                // From here the stub WWW sends every request to this server, keeping its own path
                // and query, so the app's addresses are answered from files under
                // stubs/crosspromo.
                Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:8765");
                LoadCrossPromotion();
                Run("load splash", "wait 0.5");
            } finally {
                server.Kill();
            }
        }
        Assert.Equal(new[] { "Puzzle Garden", "Pet Salon" }, CrossPromotion.ListGamesOfferWall.Select(app => app.appName));
        // After the splash loads a second time, exactly one object named CrossPromotion must
        // remain.
        Assert.Single(SceneManager.objects, go => go.name == "CrossPromotion");
        Assert.Equal(2, CrossPromotion.ListGamesInterstitial.Count);

        Run("load meni", "show PopUpCrossPromotionOfferWall", "wait 0.3");
        Transform items = Canvas.Find(scrollView);
        Assert.Equal(2, items.childCount);
        for (int i = 0; i < 2; i++) {
            Assert.Equal(64, items.GetChild(i).GetChild(1).GetComponent<RawImage>().texture.width);
            Assert.Equal(CrossPromotion.ListGamesOfferWall[i].appName, items.GetChild(i).GetChild(2).GetComponent<Text>().text);
        }
        items.GetChild(0).GetComponent<OfferWallLink>().GetApp();
        Assert.Contains("OpenURL " + CrossPromotion.ListGamesOfferWall[0].appLink, Output);
        // A third item appears and the list scrolls to its bottom, which a vertical normalized
        // position of 0 marks.
        Run("click AddNewElement", "wait 0.3");
        Assert.Equal(3, items.childCount);
        Assert.Equal(0, items.GetComponent<ScrollRect>().verticalNormalizedPosition);

        Run("click InitializeStartInterstitial");
        // Assert.Same needs the very texture object of the first interstitial, not an equal copy.
        Assert.Same(CrossPromotion.ListGamesInterstitial[0].appInterstitial, Canvas.Find(picture).GetComponent<RawImage>().texture);
        Run("click InitializeExitInterstitial", "click GetApp");
        Assert.Contains("OpenURL https://store.example/details?id=com.example.petsalon", Output);
    }

    [Fact]
    public void CrossPromotionWithoutServerFillsNothing() {
        LoadCrossPromotion();
        Assert.False(CrossPromotion.hasData);
        Run("load meni", "show PopUpCrossPromotionOfferWall", "wait 0.3", "click InitializeStartInterstitial");
        Assert.Equal(0, Canvas.Find(scrollView).childCount);
        Assert.Null(Canvas.Find(picture).GetComponent<RawImage>().texture);
        // The scene runner prints script exceptions starting with "Exception in", so none in the
        // output means no script threw.
        Assert.DoesNotContain("Exception", Output);
    }

    // With fewer than two interstitials from the server, the built-in picture and link stand in.
    [Fact]
    public void InterstitialFallsBackToItsBuiltInPictureAndLink() {
        // The constructor emptied ListGamesInterstitial, so setting this flag alone gives the case
        // with zero entries.
        CrossPromotion.hasDataInterstitial = true;
        Run("load splash", "load meni", "click InitializeStartInterstitial", "click GetApp");
        Assert.Equal("builtinStart", Canvas.Find(picture).GetComponent<RawImage>().texture.name);
        Assert.Contains("OpenURL https://store.example/details?id=com.example.bakery", Output);
    }

    [Fact]
    public void AdSdkVersionIsTheBundledOne() {
        Assert.Equal("4.22.0", AudienceNetwork.SdkVersion.Build);
    }
}
