/*
 * Drives the whole app from tests. Program.Build starts it, and Program.Execute runs script lines
 * that either name an object and one of its methods or advance time with "wait". Assertions then
 * read the rendered screen text, the captured console log, PlayerPrefs and component state. Each
 * test gets a fresh temporary data folder, and Start can be called again to relaunch over the same
 * folder. Parallel runs are disabled because Start changes process-wide state: console output,
 * Application fields and the camera permission answer.
 */
using System;
using System.IO;
using System.Linq;
using BigGustave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the app through the start's scene, with its own data folder.</summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// One writer collects console output for the whole test and is never cleared, so after a
    /// second Start the log also still holds the first launch's lines.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, so each test instance gets its own
    /// folder name.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public GameTests() => Directory.CreateDirectory(data);
    /// <summary>
    /// The recursive delete also removes photos and any other files the app wrote during the test.
    /// </summary>
    public void Dispose() => Directory.Delete(data, true);

    /// <summary>
    /// The permission value is handed to the fake Android layer; 0 lets the camera feed start, and
    /// -1 leaves the camera view without a texture.
    /// </summary>
    void Start(SystemLanguage language = SystemLanguage.English, int permission = 0)
    {
        Console.SetOut(log);
        Application.persistentDataPath = data;
        Application.systemLanguage = language;
        AndroidJavaObject.permissionAnswer = permission;
        Program.Build();
    }

    /// <summary>
    /// Only the screen from the last line is returned, and earlier screens are discarded; with no
    /// lines the result is null.
    /// </summary>
    static string Run(params string[] lines)
    {
        string screen = null;
        foreach (string line in lines)
            screen = Program.Execute(line);
        return screen;
    }
    static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
    /// <summary>
    /// Read afresh on every access, so after a relaunch it reflects the newly built parser rather
    /// than the old array.
    /// </summary>
    static ModelsAndDesc.ArrayEntry[] Entries => Get<InfoParser>("InformationParser").myModelsAndDesc;
    static float PanelX => Get<RectTransform>("MainPanel").anchoredPosition.x;
    static WebCamTexture Feed => Get<RawImage>("CameraView").texture as WebCamTexture;

    /// <summary>Start, then the snapshot tap on the camera screen, with a 4×2 frame.</summary>
    Png Snapshot()
    {
        // Red is x*60 (0 to 180) and green is y*200 (0 or 200), so all eight pixels differ and the
        // saved photo's rotation can be checked pixel by pixel.
        var frame = PngBuilder.Create(4, 2, false);
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 2; y++)
                frame.SetPixel((byte)(x * 60), (byte)(y * 200), 7, x, y);
        File.WriteAllBytes(Path.Combine(data, "frame.png"), frame.Save());
        // The variable is set only around the snapshot and cleared afterwards, so later feeds in
        // the same process are not fed this file.
        Environment.SetEnvironmentVariable("WEBCAM_IMAGE", Path.Combine(data, "frame.png"));
        // Slide to the camera screen, wait for the slide, tap snapshot, move to the photo screen,
        // then give the saved photo a moment to appear.
        Run("MainPanel.MoveScreenS1", "wait 1", "CameraButtons.OnSnapshotButtonClick", "MainPanel.MoveScreenPhoto", "wait 0.1");
        Environment.SetEnvironmentVariable("WEBCAM_IMAGE", null);
        return Png.Open(File.ReadAllBytes(PlayerPrefs.GetString("Image")));
    }

    [Fact]
    public void LaunchShowsTheBannerStartsASessionKeepsTheScreenAwakeAndDestroysSecondCopies()
    {
        Start();
        Assert.Contains("Ad: bottom banner shown", log.ToString());
        Assert.Contains("Flurry: session started", log.ToString());
        Assert.Equal(SleepTimeout.NeverSleep, UnityEngine.Screen.sleepTimeout);

        var ads = new GameObject("Ads 2");
        ads.AddComponent<AdvertismentScript>();
        var analytics = new GameObject("Analytics 2");
        analytics.AddComponent<FlurryServiceScript>();
        Run("wait 0.1");
        // Unity's overloaded == makes destroyed objects compare equal to null, so this shows both
        // second copies were destroyed while the originals kept their instance slots.
        Assert.True(ads == null && analytics == null);
        Assert.True(AdvertismentScript.Instance == Get<AdvertismentScript>("Ads"));
        Assert.True(FlurryServiceScript.instance == Get<FlurryServiceScript>("Analytics"));
    }

    [Fact]
    public void AnalyticsSessionEndsOnPauseAndQuitAndRestartsOnResume()
    {
        Start();
        Run("pause", "resume", "Analytics.LogFlurryEvent shared", "quit");
        // "Destroying wct" lines are stripped because they interleave with the analytics lines;
        // the check then sees the session ending on pause and on quit, and restarting on resume.
        Assert.EndsWith("session started\nFlurry: session ended\nFlurry: session started\nFlurry: event shared\nFlurry: session ended\n", log.ToString().Replace("Destroying wct\n", ""));
    }

    [Fact]
    public void TextsComeFromTheLanguageOfTheMachine()
    {
        Start();
        Assert.Contains("StartButton (0, -200): \"Start\"", Program.Show());
        // Index 10 of the scan texts is checked here; the scan test samples 11 different texts,
        // one per 2.5 s sweep.
        Assert.Equal("Done", Get<ScanImageScript>("PhotoCam").randAr[10]);
        Assert.DoesNotContain("Error", log.ToString());
        Start(SystemLanguage.Russian);
        Assert.Contains("StartButton (0, -200): \"Начать\"", Program.Show());
        Assert.All(Get<ScanImageScript>("PhotoCam").randAr, text => Assert.NotEqual("", text));
    }

    [Fact]
    public void MissingLanguageKeyLogsAnErrorAndGivesAnEmptyText()
    {
        Start();
        Assert.Equal("", new Lang("lang", "English").getString("no_such_key"));
        Assert.Contains("Error: The specified string does not exist: no_such_key", log.ToString());
    }

    [Fact]
    public void FirstStartReadsTheResourceAndLaterStartsTheSavedFlags()
    {
        Start();
        Assert.Equal(32, Entries.Length);
        Assert.All(Entries, e => Assert.False(e.isUnlocked));
        Run("GetResultButton.OnGetResultPressed");
        Start();
        Assert.Single(Entries, e => e.isUnlocked);
    }

    [Fact]
    public void PanelSlidesBetweenScreensAndIgnoresTapsDuringASlide()
    {
        Start();
        // Positions step by 1080, the same spacing as the screens' x positions in the shown
        // output; the start screen sits at -1620.
        Assert.Equal(-1620, PanelX);
        // The second S1 and the Results tap arrive mid-slide and are dropped, so only one step, to
        // -2700, is taken.
        Run("MainPanel.MoveScreenS1", "wait 0.3", "MainPanel.MoveScreenS1", "MainPanel.MoveScreenResults", "wait 1");
        Assert.Equal(-2700, PanelX);
        Run("MainPanel.MoveScreenS4", "wait 1");
        Assert.Equal(-3780, PanelX);
        Run("MainPanel.MoveScreenStart", "wait 0.1");
        Assert.Equal(-1620, PanelX);
        // The panel still reads -1620 after 0.5 s and has reached -540 only by 0.7 s.
        Run("MainPanel.MoveScreenResults", "wait 0.5");
        Assert.Equal(-1620, PanelX);
        Run("wait 0.2");
        Assert.Equal(-540, PanelX);
    }

    [Fact]
    public void FeedPlaysFromTheFrontCameraMirroredSwitchesOnInvertAndIsReleasedOnPauseAndQuit()
    {
        Start();
        Run("MainPanel.MoveScreenS1", "wait 0.1");
        var front = Feed;
        Assert.Contains("CameraView (0, 0): texture 640x480 front, playing, mirrored", Run("wait 1"));
        Run("CameraButtons.OnInvertCameraClick", "wait 0.1");
        Assert.False(front.isPlaying);
        // A uvRect width of 1 means the back camera is not mirrored, while the front feed is.
        Assert.True(Feed.isPlaying && Feed.name == "back" && Get<RawImage>("CameraView").uvRect.width == 1);
        var back = Feed;
        Run("pause");
        Assert.False(back.isPlaying);

        Start();
        // On a relaunch, the first invert happens before the feed exists but still flips the
        // choice to back; the second invert flips it back to front.
        Run("CameraButtons.OnInvertCameraClick", "wait 0.1", "MainPanel.MoveScreenS1", "wait 0.1", "CameraButtons.OnInvertCameraClick", "wait 0.1");
        front = Feed;
        Assert.Equal("front", front.name);
        Run("quit");
        Assert.False(front.isPlaying);
    }

    [Fact]
    public void NoFeedWithoutTheCameraPermission()
    {
        Start(permission: -1);
        Run("MainPanel.MoveScreenS1", "wait 1");
        Assert.Null(Get<RawImage>("CameraView").texture);
    }

    [Fact]
    public void SnapshotSavesTheFrameTurnedAQuarterShowsItAndStartsTheScan()
    {
        Start();
        var photo = Snapshot();
        Assert.StartsWith(Path.Combine(data, "Photo"), PlayerPrefs.GetString("Image"));
        // The 4×2 frame is saved as 2×4. Pixel (x, y) lands at (1 - y, 3 - x), so (0, 0) goes to
        // (1, 3) and (3, 1) goes to (0, 0), each with alpha 255.
        Assert.Equal((2, 4), (photo.Width, photo.Height));
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 2; y++)
                Assert.Equal(new Pixel((byte)(x * 60), (byte)(y * 200), 7, 255, false), photo.GetPixel(1 - y, 3 - x));
        Assert.Contains("PhotoCam (1080, 0): texture 2x4", Program.Show());
        Assert.Contains("FinalImage (2160, 0): texture 2x4", Program.Show());
        Assert.Equal("0%", Get<Text>("PercentageText").text);
    }

    [Fact]
    public void SecondSnapshotTapIsIgnoredUntilThePhotoScreenHasSlidAway()
    {
        Start();
        Snapshot();
        // A tap 0.1 s after the photo screen has moved on leaves the recreated feed playing, so it
        // was ignored; after a further 1.2 s the same tap stops the feed.
        Run("CameraView.CreateWebCamTexture", "wait 0.1", "CameraButtons.OnSnapshotButtonClick", "wait 0.1");
        Assert.True(Feed.isPlaying);
        Run("wait 1.2", "CameraButtons.OnSnapshotButtonClick", "wait 0.1");
        Assert.False(Feed.isPlaying);
    }

    [Fact]
    public void ScanClimbsTo100PercentChangesItsTextEachSweepThenMovesOn()
    {
        Start();
        Snapshot();
        // Eleven samples 2.5 s apart cover 27.5 s, and each sweep must show a text not seen
        // before.
        var texts = Enumerable.Range(0, 11).Select(_ => { Run("wait 2.5"); return Get<Text>("RandomText").text; }).ToList();
        Assert.Equal(11, texts.Distinct().Count());
        Assert.Equal("100%", Get<Text>("PercentageText").text);
        Assert.Equal(-4860, PanelX);
    }

    [Fact]
    public void GetResultShowsTheAdAndUnlocksSavesAndShowsOneEntry()
    {
        Start(SystemLanguage.Russian);
        Run("GetResultButton.OnGetResultPressed");
        Assert.Contains("Ad: interstitial shown", log.ToString());
        // The only unlocked index must match both the final texture name and the "Model n" result
        // text.
        int unlocked = Array.FindIndex(Entries, e => e.isUnlocked);
        Assert.Single(Entries, e => e.isUnlocked);
        Assert.Equal(unlocked.ToString(), Get<RawImage>("FinalImage2").texture.name);
        Assert.Equal("Model " + unlocked, Get<Text>("ResultText").text);
        Start();
        Assert.True(Entries[unlocked].isUnlocked);
    }

    [Fact]
    public void GetResultUnlocksTheLastLockedEntryThenShowsAnyEntry()
    {
        Start();
        // Entries 0 to 30 are unlocked, so entry 31 is the only one left for the result to pick.
        foreach (var entry in Entries.Take(31))
            entry.isUnlocked = true;
        Run("GetResultButton.OnGetResultPressed");
        Assert.All(Entries, e => Assert.True(e.isUnlocked));
        Assert.Equal("31", Get<RawImage>("FinalImage2").texture.name);
        // The texture is cleared first, so a non-null texture after the second press proves a
        // fully unlocked list still shows some entry.
        Get<RawImage>("FinalImage2").texture = null;
        Run("GetResultButton.OnGetResultPressed");
        Assert.NotNull(Get<RawImage>("FinalImage2").texture);
    }

    [Fact]
    public void GalleryShowsEachUnlockedEntrysImageOnItsOwnButton()
    {
        Start();
        Entries[5].isUnlocked = Entries[31].isUnlocked = true;
        Run("ResultsButton.OnResultsButtonClick");
        var sprites = Enumerable.Range(0, 32).Select(i => Get<Image>(i.ToString()).sprite.name).ToArray();
        // Locked entries keep the sprite named "0", and each unlocked entry shows the sprite named
        // after its own index.
        Assert.Equal(Enumerable.Range(0, 32).Select(i => i == 5 || i == 31 ? i.ToString() : "0"), sprites);
    }

    [Fact]
    public void InfoOpensOnlyForAnUnlockedEntryInRussianAndCloses()
    {
        Start(SystemLanguage.Russian);
        Entries[0].isUnlocked = true;
        // Button "1" belongs to locked entry 1, so the info panel stays hidden.
        Run("MainPanel.MoveScreenResults", "wait 1", "1.OnOpenInfoClicked");
        Assert.False(GameObject.Find("InfoPanel").activeInHierarchy);
        Assert.Contains("InfoPanel (0, 0): \"Description 0\"", Run("0.OnOpenInfoClicked"));
        Assert.DoesNotContain("InfoPanel", Run("CloseButton.OnClosePAnelPress"));

        Start();
        Entries[0].isUnlocked = true;
        // After a relaunch in English, even the unlocked entry does not open the panel.
        Run("0.OnOpenInfoClicked");
        Assert.False(GameObject.Find("InfoPanel").activeInHierarchy);
    }

    [Fact]
    public void LinksOpenTheirUrls()
    {
        Start();
        Run("OtherGamesButton.OnOpenPressed", "PrivacyButton.OnOpenPressed");
        // Both URLs must appear in tap order on consecutive log lines.
        Assert.Contains("OpenURL market://search?q=pub:Sample+Studio\nOpenURL https://studio.example/privacy/com.example.cats", log.ToString());
    }

    [Fact]
    public void BarOffsetGrowsEachFrame()
    {
        Start();
        var material = Get<Image>("Bar").material;
        float before = material.GetTextureOffset("_MainTex").x;
        Run("wait 0.5");
        // 0.5 s of frames must add 0.75 to the offset, a rate of 1.5 per second, compared to four
        // decimal places.
        Assert.Equal(before + 0.75f, material.GetTextureOffset("_MainTex").x, 4);
    }
}
