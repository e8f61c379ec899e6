/*
 * Builds the elifba course tree from its data files and checks what the XML parser produced. The
 * checks cover lesson ids and types, the six page models of the first lesson with their resources
 * and sounds, attribute defaults, sound fragment times, chapter access without a receipt, and quiz
 * distractor generation. Each test starts the app and builds the tree itself before reading it.
 */
using System.Linq;
using App.Dm;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using Lms.Elifba;
using Lms.Elifba.EbQuiz;
using Xunit;

public class ElifbaDataTests
{
    /// <summary>
    /// Single throws if no chapter or more than one has the name, and the cast fails if the chapter
    /// is not an EbLessonModel.
    /// </summary>
    static EbLessonModel Lesson(string name) =>
        (EbLessonModel)LmsDataService.ins.treeDm.chapters.Single(c => c.Name == name);

    [Fact]
    public void TheParserReadsLessonsPagesResourcesAndSoundsWithChildFiles()
    {
        CourseHost.StartApp();
        LmsDataService.ins.InitLmsDm(LmsName.elifba);

        var lesson = Lesson("eb_ders_01");
        Assert.Equal(1, lesson.dersId);
        Assert.Equal(EbLessonType.Elifba, lesson.lessonType);
        Assert.Equal(new[] { EbPageType.Intro, EbPageType.Lecture, EbPageType.Example, EbPageType.Quiz, EbPageType.Print, EbPageType.Award },
            lesson.pageModelList.Select(p => p.pageType));
        Assert.Equal(90, lesson.GetPageModel<EbIntroPageModel>().videoModel.duration);
        var lecture = lesson.GetPageModel<EbLecturePageModel>();
        Assert.Equal(("Alif harfi", "eb_logo", "eb_spot_01"), (lecture.titleText, lecture.logoImgName, lecture.spotImgName));
        Assert.Equal(new[] { "eb01_s1", "eb01_s2", "eb01_s3" }, lecture.mcList.Select(m => m.soundName));
        var example = lesson.GetPageModel<EbExamplePageModel>();
        Assert.Equal(4, example.exampleModel.activeButtonCount);
        Assert.Equal(new[] { "t001", "t002", "t003", "t004" }, example.GetExampleTeacherSoundPlayList());
        Assert.Equal("s005x", example.exampleModel.buttonVmList[4].postitKey);
        Assert.Equal(0.2f, example.vars.soundDelay);
        Assert.Equal(4, lesson.GetPageModel<EbQuizPageModel>().vars.questionCount);
        Assert.Equal(new[] { "eb01_print_1", "eb01_print_2" }, lesson.GetPageModel<EbPrintPageModel>().printPages.Select(p => p.fileName));
        Assert.Equal("page_award", lesson.GetPageModel<EbAwardPageModel>().viewName);
        // The keys are compared as a sequence, so their order matters as well as their contents.
        Assert.Equal(new[] { "an", "ah", "tn", "th" }, lesson.resInfoDic.Keys);
        Assert.Equal(EbLessonType.Tecvid, Lesson("tc_ders_01").lessonType);
        Assert.Equal(101, Lesson("tc_ders_01").dersId);
    }

    [Fact]
    public void PageAttributesFallBackToTheirDefaults()
    {
        CourseHost.StartApp();
        LmsDataService.ins.InitLmsDm(LmsName.elifba);

        var pages = Lesson("eb_ders_01").pageModelList;
        Assert.All(pages, p => Assert.True(p.sharedView));
        // Only the quiz and print pages of the first lesson set fixedUI, while the second page of
        // eb_ders_02 sets it too.
        Assert.Equal(new[] { false, false, false, true, true, false }, pages.Select(p => p.fixedUI));
        Assert.Equal("page_print", pages[4].viewName);
        var items = Lesson("eb_ders_01").GetPageModel<EbLecturePageModel>().mcList;
        // The first item keeps the defaults, center alignment and a left padding of 5; the second
        // overrides the alignment and padding and also sets a right padding.
        Assert.Equal(("center", 5), (items[0].align, items[0].paddingLeft));
        Assert.Equal(("left", 10, 5), (items[1].align, items[1].paddingLeft, items[1].paddingRight));
        Assert.True(Lesson("eb_ders_01").GetPageModel<EbQuizPageModel>().vars.useAtlasImage);
        Assert.True(Lesson("eb_ders_02").pageModelList[1].fixedUI);
        Assert.False(Lesson("eb_ders_02").GetPageModel<EbExamplePageModel>().exampleModel.buttonVmList[1].enable);
    }

    [Fact]
    public void FragmentTimesReadEveryFormatAndAMissingEndTakesTheNextStart()
    {
        CourseHost.StartApp();
        LmsDataService.ins.InitLmsDm(LmsName.elifba);

        var fragments = Lesson("eb_ders_01").soundFragmentList;
        // By the test's name a missing end takes the next start: s3 ends at 2, which is s9's
        // start, while s9, with nothing after it, keeps an end of 0.
        Assert.Equal((0.5f, 1f), (fragments["eb01_s2"].startTime, fragments["eb01_s2"].endTime));
        Assert.Equal((1.2f, 2f), (fragments["eb01_s3"].startTime, fragments["eb01_s3"].endTime));
        Assert.Equal((2f, 0f), (fragments["eb01_s9"].startTime, fragments["eb01_s9"].endTime));
        Assert.Equal("eb01_cluster", fragments["eb01_s9"].fileName);
        var parser = new ElifbaDataXmlParser();
        // Hours, minutes and seconds add up: 1*3600 + 2*60 + 3.5 = 3723.5, and 2*60 + 3.5 = 123.5.
        Assert.Equal(3723.5f, parser.GetTimeFromPlayerTime("1:02:03.5"));
        Assert.Equal(123.5f, parser.GetTimeFromPlayerTime("2:03.5"));
    }

    [Fact]
    public void WithoutAReceiptTheUzBuildFreesThreeElifbaAndOneTecvidLesson()
    {
        CourseHost.StartApp();
        LmsDataService.ins.InitLmsDm(LmsName.elifba);

        // The first three elifba lessons and the first tecvid lesson are open; the fourth elifba
        // and the second tecvid lesson are blocked.
        Assert.Equal(new[] { AccessibleMode.Accessible, AccessibleMode.Accessible, AccessibleMode.Accessible, AccessibleMode.Blocked,
                             AccessibleMode.Accessible, AccessibleMode.Blocked },
            LmsDataService.ins.treeDm.chapters.Select(c => c.accessibleMode));
    }

    [Fact]
    public void QuizDistractorsNeverRepeatTheAnswer()
    {
        CourseHost.StartApp();
        LmsDataService.ins.InitLmsDm(LmsName.elifba);
        var lesson = Lesson("eb_ders_01");
        LmsDataService.ins.SetChapter(lesson);
        var quiz = lesson.GetPageModel<EbQuizPageModel>();
        // The quiz needs a registration entity set on it before GenerateDm can be called.
        quiz.SetRegEntity(new Lms.Elifba.DmHelpers.EbRewardPageEntity());

        // Generating the quiz twenty times runs the option picking many times, so a repeated or
        // missing answer would likely show up.
        for (int i = 0; i < 20; i++)
        {
            foreach (var question in quiz.GenerateDm().entityList)
            {
                // Each question has four distinct images, exactly one of them the asked letter,
                // and that one sits at correctIndex.
                Assert.Equal(4, question.options.Select(o => o.imgName).Distinct().Count());
                Assert.Single(question.options, o => o.imgName == question.letterName);
                Assert.Equal(question.letterName, question.options.Single(o => o.index == question.correctIndex).imgName);
            }
        }
    }
}
