/*
 * Tests the saklambac game through the same start path: the game is registered, the app starts at
 * the map menu, the level menu opens and a level plays. Taps go through the play screen's camera,
 * and results are read from the starter's score panel once it appears.
 */
using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Saklambac;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class SaklambacTests
{
    static SaklambacPlayScreen Play(out ValnoVo starter)
    {
        Games14Host.Register();
        GameHost.StartAtMapMenu();
        GameHost.OpenLevelMenu("saklambac");
        // The level counts as started once a hidden part view exists in the scene.
        starter = GameHost.PlayLevel(0, "saklambac", () => GameHost.Find<SaklambacScreenPartView>() != null);
        return GameHost.Find<SaklambacPlayScreen>();
    }

    [Fact]
    public void TappingAllFiveHiddenPartsWinsWithTheTimeLeftInTheScore()
    {
        var screen = Play(out var starter);
        var dm = SaklambacDm.currentDm;
        Assert.Equal(5, dm.currentLevel.selectedParts.Count);
        var parts = Games14Host.HiddenParts(screen);
        Assert.Equal(5, parts.Length);

        foreach (var part in parts)
            Games14Host.Click(screen.cam, part.transform.position);
        Assert.All(dm.currentLevel.selectedParts, p => Assert.True(p.found));
        // The time left is read right after the last part is found, before the win is shown, so it
        // matches the time the score uses.
        var left = screen.timerView.bufferSecond;
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        // 125 is 5 found parts at 25 each. With 20 s left: round(12) * 5 + 125 = 185.
        Assert.Equal(Mathf.Round(left * 0.6f) * 5 + 125, float.Parse(Games14Host.ShownScore(starter)));
        Assert.Equal(3, dm.currentLevel.reg.rewardEntity.starCount);
    }

    // A wrong tap costs 10 s, a found part gives 10 s back (up to the start time); running out of time loses, with
    // stars for the share found and 25 points for each part found.
    [Fact]
    public void WrongTapsCostTimeAndTheTimeOutLosesWithStarsForThePartsFound()
    {
        var screen = Play(out var starter);
        var parts = Games14Host.HiddenParts(screen);
        // A tap far from every part is a wrong tap: 30 s minus 10 gives 19–20 s once elapsed time
        // is counted.
        Games14Host.Click(screen.cam, new Vector3(-9, -9));
        Assert.InRange(screen.timerView.bufferSecond, 19, 20);
        Games14Host.Click(screen.cam, parts[0].transform.position);
        // The found part gives 10 s back, reaching the 30 s start time but not passing it.
        Assert.InRange(screen.timerView.bufferSecond, 29, 30);
        Games14Host.Click(screen.cam, parts[1].transform.position);
        // Three more wrong taps cost 30 s, which runs the timer out.
        for (var i = 0; i < 3; i++)
            Games14Host.Click(screen.cam, new Vector3(-9, -9));

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 90));
        Assert.Equal(2, starter.scorePanel.headerView.starCount);
        // Two of five parts found gives 2 stars and 2 × 25 = 50.
        Assert.Equal("50", Games14Host.ShownScore(starter));
    }

    // Opened with no game data current, the scene parses the data of its bundle itself and plays the first level.
    [Fact]
    public void WithNoGameDataCurrentTheSceneParsesItsOwnAndPlaysTheFirstLevel()
    {
        Games14Host.Register();
        GameHost.StartAtMapMenu();
        var menuDm = GameHost.OpenLevelMenu("saklambac");
        EventSystem.SimulateClick(GameHost.MenuItem(0).gameObject);
        // Cleared after the click but before the scene loads, so the scene starts with no current
        // data.
        SaklambacDm.ClearCurrent2();
        Assert.True(NavApp.RunUntilScene("saklambac"));
        Assert.True(EngineHost.RunUntil(() => GameHost.Find<SaklambacScreenPartView>() != null, 100));
        Assert.NotSame(menuDm, SaklambacDm.currentDm);
        Assert.Same(SaklambacDm.currentDm.stageList[0], SaklambacDm.currentDm.currentLevel);
        Assert.Equal(5, Games14Host.HiddenParts(GameHost.Find<SaklambacPlayScreen>()).Length);
    }
}
