/*
 * Integration tests for the course video lessons: each test starts at the map, opens the lesson
 * list or loads the course tree, then drives buttons, cookie settings and network reachability and
 * checks which source the player opens, what it plays and what it records. Frames are advanced by
 * hand through EngineHost, so every click is followed by a wait for the next scene or for a
 * condition. Cookie values and placed files persist, so tests restore the ones they change.
 */
using System.Linq;
using App.Comp;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video;
using Assets.Scripts.Mdl.Media.Video.PlayList;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VideoLessonTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this setup runs before every test.
    /// </summary>
    public VideoLessonTests() => TestApp.AsPlayer();

    [Fact]
    public void AChapterFromThePlayListPlaysFromItsSavedTimeEarnsItsChunksAndGoesNext()
    {
        CourseMediaKit.StartAtMap();
        Facade.ins.Fire(new LmsStartCommand { lmsName = "rabbimiSeviyorum" });
        // Set before the list is built, so the bookmark asserted below lands on the second item.
        CGReg.ins.currentLmsReg.lastVisitedChapter = "rs_bolum2";
        var list = CourseMediaKit.WaitFor<MIMETOPlayListScene>("rs_menu");
        // Gives the list time to build its items before they are read.
        EngineHost.RunFrames(120);

        var items = list.buttonsContainer.GetComponentsInChildren<MIMETOPlayListItem>().ToList();
        Assert.Equal(new[] { "1-qism", "2-qism" }, items.Select(i => i.titleLabel.text));
        Assert.Equal(new[] { false, true }, items.Select(i => i.bookmarkRect.gameObject.activeSelf));

        CookieHelper.appCookie.videoQuality = VideoQuality.Normal;
        // Both off, so playback stops at the end of this lesson, which the wait for IsPlaying to
        // go false depends on.
        CookieHelper.appCookie.autoPlayVideo = CookieHelper.appCookie.repeatSingleVideo = false;
        CookieHelper.appCookie.offlineVideoModeOn = false;
        var local = CourseMediaKit.PlaceLocalVideo("rabbimiSeviyorum", "RALLAREX4_480p", "rs_1_1.mp4", 20000);
        items[0].GetComponent<Button>().onClick.Invoke();
        var content = LmsDataService.ins.currContent;
        Assert.Equal("rs_1_1", content.GetScreenKey());
        // Written after the click but before the scene is awaited, so the player starts from this
        // time; the range check below allows up to 500 past it.
        content.contentRegDm.lastTime = 10000;
        var coins = RewardService.ins.buffer.GetCointCount(RewardDm.CoinType.Info);

        var scene = CourseMediaKit.WaitFor<MIMETOScene>("rs_1_1");
        Assert.True(EngineHost.RunUntil(() => scene.player.IsPlaying, 60));
        Assert.Equal(local, scene.player.Path);
        Assert.InRange(scene.player.Time, 10000, 10500);
        // Opening a lesson in the first chapter moves the last visited chapter away from the value
        // set above.
        Assert.Equal("rs_bolum1", CGReg.ins.currentLmsReg.lastVisitedChapter);

        // Played from the middle to the end: the chunks played through are marked, one coin each, the skipped
        // ones between stay open.
        Assert.True(EngineHost.RunUntil(() => !scene.player.IsPlaying, 1200));
        var chunks = content.contentRegDm.progressChunks;
        // Ten chunks: starting at 10000 leaves the first five at zero and marks the last five.
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 1, 1, 1, 1 }, chunks);
        // With five chunks marked, the Info coin count must be exactly five above the count read
        // before playback.
        Assert.Equal(coins + chunks.Sum(), RewardService.ins.buffer.GetCointCount(RewardDm.CoinType.Info));

        // The player plays the next lesson in the same scene; it has no local copy and opens from the server.
        scene.uiView.nextButton.onClick.Invoke();
        EngineHost.RunFrames(3);
        Assert.Equal("rs_1_2", LmsDataService.ins.currContent.GetScreenKey());
        // The folder follows the Normal quality chosen above.
        Assert.Equal(AppSettings.ins.baseVideoUrl + "/uz/rabbimiSeviyorum/RALLAREX4_480p/rs_1_2.mp4", scene.player.Path);
        scene.uiView.prevButton.onClick.Invoke();
        EngineHost.RunFrames(3);
        Assert.Equal("rs_1_1", LmsDataService.ins.currContent.GetScreenKey());
        // Going back finds the local file placed earlier again instead of the server path.
        Assert.Equal(local, scene.player.Path);
    }

    [Fact]
    public void OfflineALessonWithoutALocalCopyAlertsAndGoesBackToTheList()
    {
        CourseMediaKit.StartAtMap();
        CookieHelper.appCookie.offlineVideoModeOn = false;
        Facade.ins.Fire(new LmsStartCommand { lmsName = "rabbimiSeviyorum" });
        var list = CourseMediaKit.WaitFor<MIMETOPlayListScene>("rs_menu");
        EngineHost.RunFrames(120);
        // Reachability is global, so the finally block restores it for the tests that follow.
        Application.SetInternetReachability(NetworkReachability.NotReachable);
        try
        {
            list.buttonsContainer.GetComponentsInChildren<MIMETOPlayListItem>()[0].GetComponent<Button>().onClick.Invoke();
            var scene = CourseMediaKit.WaitFor<MIMETOScene>("rs_1_1");
            var box = Object.FindObjectOfType<MessageBoxView>();
            // The message joins a fixed first line with the localized download hint.
            Assert.Equal("Internet aloqasi yo'q.\n" + LangDm.ins.Lcl("msg_content_can_use_after_download"), box.textArea.text);
            Assert.False(scene.player.IsPlaying);
            // Button 0 closes the alert and returns to the list.
            box.OnBtnClick(0);
            CourseMediaKit.WaitFor<MIMETOPlayListScene>("rs_menu");
        }
        finally
        {
            Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        }
    }

    [Fact]
    public void ALessonPastTheFreeOnesAsksForTheProductKeyAndCancelGoesBackToTheList()
    {
        CourseMediaKit.StartAtMap();
        // The screen watcher that the main scene holds.
        var sizes = new GameObject("SizeChangeHandler").AddComponent<SizeChangeHandler>();
        // Kept across scene loads so it outlives the list scene.
        Object.DontDestroyOnLoad(sizes.gameObject);
        Facade.ins.Fire(new LmsStartCommand { lmsName = "rabbimiSeviyorum" });
        var list = CourseMediaKit.WaitFor<MIMETOPlayListScene>("rs_menu");
        EngineHost.RunFrames(120);
        // Only the third content is locked, and that is the first lesson of the second item.
        Assert.Equal(new bool?[] { true, true, false }, LmsDataService.ins.treeDm.linearContentList.Select(c => c.accessible));

        list.buttonsContainer.GetComponentsInChildren<MIMETOPlayListItem>()[1].GetComponent<Button>().onClick.Invoke();
        var scene = CourseMediaKit.WaitFor<MIMETOScene>("rs_2_1");
        // The list left with its scene: turning the screen no longer reaches it.
        sizes.TriggerToPotrait();
        EngineHost.RunFrames(3);
        var box = Object.FindObjectOfType<MessageBoxView>();
        Assert.Equal(LangDm.ins.Lcl("must_register_to_watch", "Bu İçeriği İzleyebilmek İçin Urün Anahtarı Girmelisiniz"), box.textArea.text);
        Assert.False(scene.player.IsPlaying);
        // Button 1 is the cancel choice and leads back to the list.
        box.OnBtnClick(1);
        CourseMediaKit.WaitFor<MIMETOPlayListScene>("rs_menu");
    }

    [Fact]
    public void TheSourceIsALocalFileAtOrAboveTheChosenQualityElseTheServerOrADownloadWhenOffline()
    {
        CourseMediaKit.StartAtMap();
        LmsDataService.ins.InitLmsDm("rabbimiSeviyorum");
        var video = LmsDataService.ins.treeDm.GetNode("rs_2_1").GetMimetoVideModel();
        var server = AppSettings.ins.baseVideoUrl + "/uz/rabbimiSeviyorum/";
        CookieHelper.appCookie.offlineVideoModeOn = false;
        // With High chosen, a local copy counts only at or above that quality.
        CookieHelper.appCookie.videoQuality = VideoQuality.High;

        var low = CourseMediaKit.PlaceLocalVideo("rabbimiSeviyorum", "RALLAREX4_360p", "rs_2_1.mp4", 1000);
        // The 360p copy is below High and is ignored, so the server's 720p path is returned.
        Assert.Equal(server + "RALLAREX4_720p/rs_2_1.mp4", video.GetAvailblePath());
        Assert.Equal(VideoSource.RemoteServer, video.vidSourceType);

        var hd = CourseMediaKit.PlaceLocalVideo("rabbimiSeviyorum", "RALLAREX4_1080p", "rs_2_1.mp4", 1000);
        // A 1080p copy is above High and is taken from disc.
        Assert.Equal(hd, video.GetAvailblePath());
        Assert.Equal(VideoSource.LocalDisc, video.vidSourceType);

        System.IO.File.Delete(hd);
        CookieHelper.appCookie.offlineVideoModeOn = true;
        // Offline with only a lower local copy, the server path is still returned but marked for
        // download.
        Assert.Equal(server + "RALLAREX4_720p/rs_2_1.mp4", video.GetAvailblePath());
        Assert.True(video.forceDownload);
        // Removes the placed file and resets offline mode so later tests start from the same
        // state.
        System.IO.File.Delete(low);
        CookieHelper.appCookie.offlineVideoModeOn = false;
    }
}
