using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Common.CommonComps.AskParent;
using Assets.Scripts.Mdl.Lms.LmsDownload;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using UnityEngine;
using Xunit;

public class CourseDownloadTests
{
    [Fact]
    public void AChapterDownloadsItsMissingVideosIntoTheQualityFolderAndATooSmallFileFails()
    {
        using (var world = Serve(60000, 90000, 1000))
        {
            var local = Path.Combine(Application.persistentDataPath, "uz", "rabbimiSeviyorum", "rallarex4_480p");
            CookieHelper.appCookie.videoQuality = VideoQuality.Normal;
            LmsDataService.ins.InitLmsDm("rabbimiSeviyorum");
            var factory = new VideoDownloadModelFactory();

            var model = factory.GetModel(LmsDataService.ins.treeDm.GetChapter("rs_bolum1"));
            Assert.Equal(VideoExistState.NotExist, model.existState.Value);
            var progress = new List<float>();
            var downloader = new LmsChapterDownloader(model);
            downloader.progress.Subscribe(progress.Add);
            downloader.StartDownload();
            Assert.True(EngineHost.RunUntil(() => model.existState.Value == VideoExistState.Exist, 600));

            Assert.Equal(90000, new FileInfo(Path.Combine(local, "rs_1_2.mp4")).Length);
            Assert.Equal(1, world.Requests("/video/uz/rabbimiSeviyorum/RALLAREX4_480p/rs_1_2.mp4"));
            Assert.True(File.Exists(Path.Combine(local, "rs_1_1.mp4")));
            Assert.NotEmpty(progress);
            Assert.Empty(Directory.GetFiles(local, "*.bk"));

            // A file under 40000 bytes counts as a failed download and is not put in place.
            File.Delete(Path.Combine(local, "rs_1_2.mp4"));
            File.WriteAllBytes(Path.Combine(world.Content, "video", "uz", "rabbimiSeviyorum", "RALLAREX4_480p", "rs_1_2.mp4"), new byte[1000]);
            var small = new VideoDownloadModelFactory().GetModel(LmsDataService.ins.treeDm.GetChapter("rs_bolum1"));
            Exception failure = null;
            var failing = new LmsChapterDownloader(small);
            failing.progress.Subscribe(_ => { }, e => failure = e);
            failing.StartDownload();
            Assert.True(EngineHost.RunUntil(() => failure != null, 600));
            Assert.False(File.Exists(Path.Combine(local, "rs_1_2.mp4")));
            Assert.NotEqual(VideoExistState.Exist, small.existState.Value);
        }
    }

    [Fact]
    public void ThePanelQueuesTheChaptersAndDeletesOneOrAllBehindTheParentGate()
    {
        using (var world = Serve(60000, 60000, 60000))
        {
            var local = Path.Combine(Application.persistentDataPath, "uz", "rabbimiSeviyorum", "rallarex4_480p");
            CookieHelper.appCookie.videoQuality = VideoQuality.Normal;
            LmsDataService.ins.InitLmsDm("rabbimiSeviyorum");
            LmsDataService.ins.SetChapter(LmsDataService.ins.treeDm.chapters[0]);
            var med = Panel();
            med.ShowView();
            Assert.True(EngineHost.RunUntil(() => med.view.ViewReady(), 60));
            var rows = med.view.viewList;
            Assert.Equal(new[] { "rs_bolum1", "rs_bolum2" }, rows.Select(r => r.model.chapter.Name));

            // The free chapter downloads; the one past the free lessons is left out.
            med.view.downAllButton.onClick.Invoke();
            Assert.Equal(new[] { VideoExistState.Downloading, VideoExistState.NotExist }, rows.Select(r => r.model.existState.Value));
            Assert.True(EngineHost.RunUntil(() => rows[0].model.existState.Value == VideoExistState.Exist, 600));
            Assert.Equal(VideoExistState.NotExist, rows[1].model.existState.Value);
            Assert.False(med.isDownloading);

            // Deleting one asks the parent first; the right answer deletes the chapter's videos.
            rows[0].delButton.onClick.Invoke();
            EngineHost.RunFrames(40);
            var gate = UnityEngine.Object.FindObjectOfType<AskParentWindow>();
            var sum = int.Parse(gate.num_label_0.text) + int.Parse(gate.num_label_1.text);
            gate.optParent.GetComponentsInChildren<AskParentOptionView>().Single(o => o.txtNumber == sum).buttonRef.onClick.Invoke();
            Assert.Equal(VideoExistState.NotExist, rows[0].model.existState.Value);
            Assert.Empty(Directory.GetFiles(local, "*.mp4"));

            // Just after a right answer the gate stays open: deleting all asks only for confirmation.
            med.view.downAllButton.onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => rows[0].model.existState.Value == VideoExistState.Exist, 600));
            Assert.Equal(new[] { "rs_1_1.mp4", "rs_1_2.mp4" }, Directory.GetFiles(local, "*.mp4").Select(Path.GetFileName).OrderBy(f => f));
            med.view.deleteAllButton.onClick.Invoke();
            EngineHost.RunFrames(10);
            UnityEngine.Object.FindObjectOfType<MessageBoxView>().OnBtnClick(300);
            Assert.All(rows, r => Assert.Equal(VideoExistState.NotExist, r.model.existState.Value));
            Assert.Empty(Directory.GetFiles(local, "*.mp4"));
        }
    }

    // The course's three videos of sizes rs_1_1, rs_1_2, rs_2_1 on the stand-in server, under the video host the
    // app's settings name; the app started as the player at the map with its hosts pointed at that server.
    static ContentWorld Serve(params int[] sizes)
    {
        var world = new ContentWorld(RuntimePlatform.WindowsPlayer);
        var folder = Path.Combine(world.Content, "video", "uz", "rabbimiSeviyorum", "RALLAREX4_480p");
        Directory.CreateDirectory(folder);
        var videos = new[] { "rs_1_1", "rs_1_2", "rs_2_1" };
        for (var i = 0; i < videos.Length; i++) File.WriteAllBytes(Path.Combine(folder, videos[i] + ".mp4"), new byte[sizes[i]]);
        CourseMediaKit.StartAtMap();
        Assert.Equal(world.Server.Url + "/video", AppSettings.ins.baseVideoUrl);
        return world;
    }

    // The download panel as its prefab holds it: the view and its mediator on one object, a list row with its
    // labels and buttons, the progress section fading through its canvas group.
    static VideoDownloadPanelMed Panel()
    {
        var go = new GameObject("VideoDownloadPanel");
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        var view = Blank.Fill(go.AddComponent<VideoDownloadPanel>());
        view.PanelProgressSection.AddComponent<CanvasGroup>();
        var med = go.AddComponent<VideoDownloadPanelMed>();
        med.view = view;
        go.SetActive(true);
        return med;
    }
}
