using System;
using System.IO;
using System.Linq;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using Lms.Elifba.EbPageViews;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Elifba;
using UnityEngine;
using Xunit;

public class ElifbaLessonTests
{
    static ElifbaPageManagerScene OpenLesson(string chapter, Action before = null)
    {
        CourseHost.StartApp();
        before?.Invoke();
        CourseHost.Fire(new LmsStartCommand { lmsName = "elifba" });
        Assert.True(CourseHost.WaitForScene("EBMenu"));
        CourseHost.Fire(new ContentPlayCommand { chapterName = chapter });
        Assert.True(CourseHost.WaitForScene("ElifbaContainerScene"), string.Join("\n", TestApp.Log.SkipWhile(m => !m.StartsWith("chapter")).Take(60)));
        return CourseHost.Lesson;
    }

    [Fact]
    public void TheLessonPlaysTheLecturePageMarksItsProgressAndSlidesOn()
    {
        var lesson = OpenLesson("eb_ders_02");

        Assert.Equal(new[] { "page_intro", "page_lecture", "page_lecture", "page_example" }, lesson.pageList.Select(p => p.pageModel.viewName));
        Assert.Equal("eb_ders_02", App.Dm.CGReg.ins.currentLmsReg.lastVisitedChapter);
        // The intro's video is on no host here: the intro gives way to the lecture.
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 1 && lesson.pageList[1].isActivePage, 300));

        // The lecture page plays both its items and, after the last, the lesson slides to the next page.
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 2 && lesson.pageList[2].isActivePage, 300));
        Assert.Equal(1f, lesson.pageList[1].pageModel.regEntity.GetProgress());
        var chunks = LmsDataService.ins.currChapter.contentList[0].contentRegDm.progressChunks;
        Assert.Equal(3, chunks.Count(c => c == 1));

        // The second lecture slides on to the example when its item ends, which plays its one active button with the
        // lesson's own letter images and is done; the prev button slides back to the lecture.
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 3 && lesson.pageList[3].isActivePage, 300));
        var example = (Lms.Elifba.EbExample.EbExamplePageView)lesson.pageList[3];
        Assert.Equal("eb02_an0", example.gridView.buttonList[0].arNormalSprite.sprite.name);
        Assert.True(EngineHost.RunUntil(() => example.model.regEntity.GetCompletedCount() == 1, 600));
        lesson.prevButton.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 2 && lesson.pageList[2].isActivePage, 100));

        // Back leaves the lesson for the course's lesson menu.
        BackButtonTests.PressEscape();
        Assert.True(CourseHost.WaitForScene("EBMenu"));
    }

    [Fact]
    public void TheIntroDownloadsItsMissingVideoPlaysItAndSlidesOn()
    {
        var local = "";
        var lesson = OpenLesson("eb_ders_01", () =>
        {
            var server = Path.Combine(Application.temporaryCachePath, "video-host");
            var file = Path.Combine(server, "uz", "elifba", "RALLAREX4_480p", "eb_intro_01.mp4");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[2000]);
            AppSettings.ins.baseVideoUrl = new Uri(server).AbsoluteUri;
            CookieHelper.appCookie.videoQuality = VideoQuality.Normal;
            // The player stand-in's length of the file the download writes.
            local = Path.Combine(Application.persistentDataPath, "uz", "elifba", "rallarex4_480p", "eb_intro_01.mp4");
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.WriteAllText(local + ".length", "2000");
        });
        var intro = (EbIntroPageView)lesson.pageList[0];

        Assert.True(EngineHost.RunUntil(() => intro.mediaPlayer.IsPlaying, 300));
        Assert.Equal(2000, new FileInfo(local).Length);
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 1 && lesson.pageList[1].isActivePage, 300));
    }
}
