using System.Linq;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Mdl.PrayerTimes;
using Assets.Scripts.Mdl.PrayerTimes.Dm;
using Assets.Scripts.Mdl.PrayerTimes.Views;
using Lms.Elifba.EbMenu;
using Lms.Elifba.EbPageViews;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The app's second language, switched to as the settings' language panel does, on the player that downloaded its
// data: the map's titles, its prayer window, a game's score screen and the alphabet course read the Turkish data and texts.
public class TurkishTests
{
    public TurkishTests() => TestApp.AsPlayer();

    static void SwitchToTurkish()
    {
        LangDm.ins.SetNewLang(AlcLang.tr);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600));
        Assert.True(NavApp.RunUntilScene("MapMenu"));
    }

    [Fact]
    public void TheMapItsPrayerWindowAndAWonGamesScoreScreenReadTurkish()
    {
        GameHost.StartAtMapMenu();
        SwitchToTurkish();
        var menu = MapMenuTests.OpenMap();
        Assert.Equal("Elifba", menu.bgGrid.mapButtons.Single(b => b.name == "elifba").GetTitle());
        Assert.Equal("Web sitesi", menu.bgGrid.linkButtons.Single(b => b.gameObject.activeSelf).GetTitle());

        // The countdown's target is fixed, as the clock's own may be dawn or sunrise, which have lines of their own.
        var checker = Singleton<AlcPrayerTimeChecker>.Instance;
        checker.StopChecking();
        checker.currentVakitDm = new VakitDm { vakitType = VakitType.Ikindi, time = System.DateTime.Now.AddHours(1) };
        menu.OpenPrayerTimeWindow();
        EngineHost.RunFrames(3);
        var window = Object.FindObjectsOfType<NvTimeDetailView>().Single(v => v != menu.prayerTimeWindowPrefab);
        Assert.StartsWith("İkindi vaktine", window.currVakitNameLabel.text);
        checker.StartChecking(RallarexPrayerTime.ins);

        GameHost.OpenLevelMenu();
        var starter = GameHost.PlayLevel(0);

        GameHost.CollectAll();
        var line = starter.scorePanel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single();
        Assert.Equal(("PUAN", "200"), (line.nameField.text, line.valueField.text));
        Assert.DoesNotContain(TestApp.Log, m => m.Contains("Exception"));
    }

    [Fact]
    public void TheAlphabetCourseOpensItsLessonMenuAndALessonInTurkish()
    {
        CourseHost.StartApp();
        SwitchToTurkish();
        CourseHost.Fire(new LmsStartCommand { lmsName = "elifba" });
        Assert.True(CourseHost.WaitForScene("EBMenu"));
        var first = CourseHost.Menu.ebRectHolder.GetComponentsInChildren<EbMenuItemView>().First();
        Assert.Equal("Elif", first.label.text);

        first.GetComponent<Button>().onClick.Invoke();
        Assert.True(CourseHost.WaitForScene("ElifbaContainerScene"));
        var lecture = (EbLecturePageView)CourseHost.Lesson.pageList[1];
        Assert.Equal("Elif harfi", lecture.titleBar.field.text);
        Assert.Contains(lecture.GetComponentsInChildren<Text>(true), t => t.text == "Elif - ilk harf.");
        Assert.DoesNotContain(TestApp.Log, m => m.Contains("Exception"));
    }
}
