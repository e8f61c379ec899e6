using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Reward;
using Lms.Elifba;
using Lms.Elifba.EbExample;
using Lms.Elifba.EbSound;
using Lms.Elifba.EbQuiz;
using Lms.Elifba.EbPrint;
using System.IO;
using Assets.Scripts.Games.Common.GameScoreView;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Lesson 1's example, quiz, print and award pages (pages 2 to 5, after the intro and the lecture).
public class ElifbaPageTests
{
    static ElifbaPageManagerScene OpenPage(int page)
    {
        CourseHost.StartApp();
        CourseHost.Fire(new LmsStartCommand { lmsName = "elifba" });
        Assert.True(CourseHost.WaitForScene("EBMenu"));
        CourseHost.Fire(new ContentPlayCommand { chapterName = "eb_ders_01" });
        Assert.True(CourseHost.WaitForScene("ElifbaContainerScene"));
        var lesson = CourseHost.Lesson;
        // The intro's video is on no host here: the intro gives way to the lecture, and the test slides on from there.
        Assert.True(EngineHost.RunUntil(() => lesson.pageList[1].isActivePage, 300));
        lesson.GotoPage(page);
        Assert.True(EngineHost.RunUntil(() => lesson.pageList[page].isActivePage, 100));
        return lesson;
    }

    static int InfoCoins => RewardService.ins.buffer.GetCointCount(RewardDm.CoinType.Info);
    static int[] Chunks => LmsDataService.ins.currChapter.contentList[0].contentRegDm.progressChunks;

    static List<string> Played(EbExamplePageView page)
    {
        var played = new List<string>();
        page.soundPlayer.player.onPlayBegin.AddListener(played.Add);
        return played;
    }

    [Fact]
    public void TheExamplePagePlaysTeacherAndChildrenPairsOfItsActiveButtonsThenMarksItsSliceGivesCoinsAndSlidesOn()
    {
        var lesson = OpenPage(2);
        var page = (EbExamplePageView)lesson.pageList[2];
        var played = Played(page);
        var coins = InfoCoins;

        // Five buttons, the last disabled: four pairs play one after another and the lesson slides to the quiz.
        Assert.Equal(5, page.gridView.buttonList.Count);
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 3, 600));
        Assert.Equal(new[] { "t001", "c001", "t002", "c002", "t003", "c003", "t004", "c004" }, played);
        Assert.Equal(1f, page.model.regEntity.GetProgress());
        // 10 chunks over the lecture, example and quiz pages: the example's slice is chunks 3 to 5.
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 0, 0, 0, 0 }, Chunks);
        Assert.Equal(coins + 40, InfoCoins);
    }

    [Fact]
    public void InPlayOneModeWithTheTeacherAloneAClickedButtonPlaysItsTeacherSoundAndStops()
    {
        var lesson = OpenPage(2);
        var page = (EbExamplePageView)lesson.pageList[2];

        // The settings button pauses the page; the panel's toggles choose one sound at a time and the teacher only.
        page.navSection.soundSettingsButton.onClick.Invoke();
        var settings = lesson.holderCanvas.GetComponentInChildren<EbExampleSoundSettingsPanel>();
        settings.playOneToggle.isOn = true;
        settings.pModeToggleTeacher.isOn = true;
        Assert.Equal((EbSoundPlayMode.PlayOne, EbSpeakerMode.teacher), (EbExampleSoundPlayer.currSoundPlayMode, EbExampleSoundPlayer.currSpeakerMode));
        Assert.Equal(new[] { "t001", "t002", "t003", "t004" }, page.soundPlayer.player.playList);

        var played = Played(page);
        EventSystem.SimulateClick(page.gridView.buttonList[1].gameObject);
        EngineHost.RunFrames(200);
        Assert.Equal(new[] { "t002" }, played);
        Assert.Equal(2, lesson.currPageIndex);
        Assert.Equal(1, page.model.regEntity.GetCompletedCount());
    }

    [Fact]
    public void TheQuizAsksItsFourQuestionsAndItsScoreWindowCountsCorrectWrongAndEmptyAnswers()
    {
        GameHost.Register();
        var lesson = OpenPage(3);
        var quiz = (EbQuizPageView)lesson.pageList[3];
        var header = Object.FindObjectsOfType<EbQuizHeaderSection>().Single();
        var options = quiz.GetComponentsInChildren<EbQuizOptionView>().Where(v => v != quiz.optPrefab).ToList();
        var coins = InfoCoins;

        // The start layer's play button fades it out and the first question comes up.
        quiz.startLayer.OnPlayClick();
        void Answer(int question, bool? correct)
        {
            Assert.True(EngineHost.RunUntil(() => header.questionNoLabel.text == question.ToString(), 700));
            Assert.Single(options, v => v.isCorrectOpt);
            if (correct.HasValue) options.First(v => v.isCorrectOpt == correct).GetComponent<Button>().onClick.Invoke();
        }
        Answer(1, true);
        Answer(2, false);
        Answer(3, null);  // its 20 seconds run out
        Answer(4, true);

        var panel = (GameScorePanelView)null;
        Assert.True(EngineHost.RunUntil(() => (panel = Object.FindObjectOfType<GameScorePanelView>()) != null, 900));
        Assert.Equal(new[] { "2", "1", "1" }, panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Select(l => l.valueField.text));
        Assert.Equal(2, panel.headerView.starCount);
        Assert.Equal(new[] { "2", "1", "4" }, new[] { header.correctNoLabel.text, header.wrongNoLabel.text, header.questionCountLabel.text });

        // "Next" on the score window finishes the page: half its slice (chunks 6 to 9) and 20 coins.
        EventSystem.SimulateClick(panel.nextStageBtn.gameObject);
        Assert.True(EngineHost.RunUntil(() => lesson.currPageIndex == 4, 60));
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 1, 1, 0, 0 }, Chunks);
        Assert.Equal(coins + 20, InfoCoins);
    }

    [Fact]
    public void ThePrintPageSharesItsSheetsAsPngFilesAndTheAwardPageEndsTheLesson()
    {
        var lesson = OpenPage(4);
        var section = Object.FindObjectsOfType<EbPrintNavSection>().Single();

        section.printBtn.onClick.Invoke();
        var share = NativeShare.Shared.Single();
        Assert.Equal(new[] { "ElifbaContainerScene_eb01_print_1.png", "ElifbaContainerScene_eb01_print_2.png" }, share.Files.Select(Path.GetFileName));
        Assert.All(share.Files, f => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(f).Take(4)));
        Assert.NotEmpty(share.Title);
        Assert.Equal(LmsDataService.ins.currChapter.groupDm.title, share.Title);

        // The award page is the last: the nav bar's next button goes dark there.
        lesson.nextButton.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => lesson.pageList[5].isActivePage, 100));
        Assert.IsType<Lms.Elifba.EbPageViews.EbAwardPageView>(lesson.pageList[5]);
        Assert.False(lesson.navUIView.nextBtn.interactable);
    }
}
