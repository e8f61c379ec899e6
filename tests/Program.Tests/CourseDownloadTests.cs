using System;
using System.Collections.Generic;
using System.IO;
using App.Dm;
using Assets.Scripts.App.Dm.Serializable;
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
        CourseMediaKit.StartAtMap();
        var server = Path.Combine(Application.temporaryCachePath, "video-host");
        var folder = Path.Combine(server, "uz", "rabbimiSeviyorum", "RALLAREX4_480p");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "rs_1_1.mp4"), new byte[60000]);
        File.WriteAllBytes(Path.Combine(folder, "rs_1_2.mp4"), new byte[90000]);
        File.WriteAllBytes(Path.Combine(folder, "rs_2_1.mp4"), new byte[1000]);
        var videoUrl = AppSettings.ins.baseVideoUrl;
        AppSettings.ins.baseVideoUrl = new Uri(server).AbsoluteUri;
        var local = Path.Combine(Application.persistentDataPath, "uz", "rabbimiSeviyorum", "rallarex4_480p");
        if (Directory.Exists(local)) Directory.Delete(local, true);
        try
        {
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
            Assert.True(File.Exists(Path.Combine(local, "rs_1_1.mp4")));
            Assert.NotEmpty(progress);
            Assert.Empty(Directory.GetFiles(local, "*.bk"));

            // A file under 40000 bytes counts as a failed download and is not put in place.
            var small = factory.GetModel(LmsDataService.ins.treeDm.GetChapter("rs_bolum2"));
            Exception failure = null;
            var failing = new LmsChapterDownloader(small);
            failing.progress.Subscribe(_ => { }, e => failure = e);
            failing.StartDownload();
            Assert.True(EngineHost.RunUntil(() => failure != null, 600));
            Assert.False(File.Exists(Path.Combine(local, "rs_2_1.mp4")));
            Assert.NotEqual(VideoExistState.Exist, small.existState.Value);
        }
        finally
        {
            AppSettings.ins.baseVideoUrl = videoUrl;
            Directory.Delete(local, true);
        }
    }
}
