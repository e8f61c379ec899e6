/*
 * Plays the first level of the dot-joining game through Games13Host and GameHost. One test checks
 * that touching the pins in order joins them and ends in a win with its score, and the other
 * checks that hints take time until the level is lost. PlayFirstLevel also checks the stage data
 * and stores the level starter in a static field, so each test can read its score panel once play
 * ends.
 */
using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.NoktaBirlestirme;
using Assets.Scripts.Games.NoktaBirlestirme.NBModel;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class NoktaBirlestirmeTests
{
    /// <summary>
    /// Set by PlayFirstLevel. Its scorePanel stays null until the level ends, which is why the
    /// tests wait on it.
    /// </summary>
    static ValnoVo starter;

    static NoktaBirlestirmePlayScene PlayFirstLevel()
    {
        var dm = Games13Host.OpenLevelMenu<NoktaBirlestirmeDm>("noktaBirlestirme");
        Assert.Equal(2, dm.stageList.Count);
        // The first stage has four points but only three pin indexes, 0, 0, 1 and 2, which gives
        // the three pins checked later.
        Assert.Equal(new[] { 0, 0, 1, 2 }, dm.stageList[0].points.Select(p => p.pinIndex));
        Assert.Equal(600 - 400, dm.stageList[0].points[0].y);
        // Play begins only once the drawer has built its pin views.
        starter = GameHost.PlayLevel(0, "noktaBirlestirme", () => GameHost.Find<NoktaBirlestirmeDrawer>()?.viewList.Count > 0);
        return GameHost.Find<NoktaBirlestirmePlayScene>();
    }

    [Fact]
    public void PinsTouchedInOrderDrawTheLineAndTheLastRevealsThePictureAndWins()
    {
        var scene = PlayFirstLevel();
        var drawer = scene.drawer;
        var pins = drawer.viewList;
        Assert.Equal(3, pins.Count);

        // A pin out of turn does nothing; the first pin starts the chain, a press on the next one joins them.
        EventSystem.SimulateClick(pins[2].gameObject);
        // The click on pin 2 comes out of turn and is ignored. Pin 0 starts the chain and pin 1
        // adds to the line, whose third point is at (400, 500).
        EventSystem.SimulateClick(pins[0].gameObject);
        EventSystem.SimulateClick(pins[1].gameObject);
        Assert.True(drawer.lineRenderer.gameObject.activeSelf);
        Assert.Equal(new Vector2(400, 500), drawer.lineRenderer.Points[2]);

        // The last pin is reached by dragging into it with the button held.
        Input.SetMouse(new Vector3(10, 10, 0), 0, true);
        // The button is held for one frame before the click, so reaching the last pin counts as a
        // drag into it; it is released afterwards.
        EngineHost.RunFrame();
        EventSystem.SimulateClick(pins[2].gameObject);
        Input.SetMouse(new Vector3(10, 10, 0), 0, false);
        Assert.True(scene.gameEnd);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 300));
        Assert.True(drawer.backImage.gameObject.activeSelf);
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        // Example: with a time ratio of 0.6, the score is floor(4*5 + 60) = 80 and the coins are
        // (int)(0.6*5)+1 = 4, shown as " +4".
        var ratio = scene.timerView.progressRatio;
        Assert.Equal(Mathf.Floor(4 * 5 + ratio * 100).ToString(), starter.scorePanel.fieldsHolder.GetComponentsInChildren<Assets.Scripts.Games.Common.GameScoreView.GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +" + ((int)(ratio * 5) + 1), starter.scorePanel.skillCoinView.newCountLabel.text);
    }

    [Fact]
    public void EachHintCostsFifteenSecondsAndTheTimeRunningOutLoses()
    {
        var scene = PlayFirstLevel();
        // Remaining time, checked to one decimal place. The ten further hints take 150 more
        // seconds, so the time runs out within 60 frames.
        var left = scene.timerView.bufferSecond;
        scene.HintAction();
        Assert.Equal(left - 15, scene.timerView.bufferSecond, 1);
        for (var i = 0; i < 10; i++)
            scene.HintAction();
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        Assert.True(scene.gameEnd);
        // A lost level plays the "Kaybettin" effect and shows zero stars.
        Assert.Equal("Kaybettin", GmEffectPlayer.ins.currEffectName);
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
    }
}
