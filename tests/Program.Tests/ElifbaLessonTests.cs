using System.Linq;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Elifba;
using UnityEngine;
using Xunit;

public class ElifbaLessonTests
{
    static ElifbaPageManagerScene OpenLesson(string chapter)
    {
        CourseHost.StartApp();
        CourseHost.Fire(new LmsStartCommand { lmsName = "elifba" });
        Assert.True(CourseHost.WaitForScene("EBMenu"));
        CourseHost.Fire(new ContentPlayCommand { chapterName = chapter });
        Assert.True(CourseHost.WaitForScene("EbLesson"), string.Join("\n", TestApp.Log.SkipWhile(m => !m.StartsWith("chapter")).Take(60)));
        return CourseHost.Lesson;
    }

    [Fact]
    public void TheLessonPlaysTheLecturePageMarksItsProgressAndSlidesOn()
    {
        var lesson = OpenLesson("eb_ders_02");

        Assert.Equal(new[] { "page_lecture", "page_lecture", "page_example" }, lesson.pageList.Select(p => p.pageModel.viewName));
        Assert.Equal("eb_ders_02", App.Dm.CGReg.ins.currentLmsReg.lastVisitedChapter);
        Assert.True(lesson.pageList[0].isActivePage);

        // The lecture page plays both its items and, after the last, the lesson slides to the next page.
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 1 && lesson.pageList[1].isActivePage, 300));
        Assert.Equal(1f, lesson.pageList[0].pageModel.regEntity.GetProgress());
        var chunks = LmsDataService.ins.currChapter.contentList[0].contentRegDm.progressChunks;
        Assert.Equal(3, chunks.Count(c => c == 1));

        lesson.prevButton.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 0 && lesson.pageList[0].isActivePage, 100));
    }
}
