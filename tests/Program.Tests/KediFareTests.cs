/*
 * Plays the first cat-and-mouse level with arrow keys. Each Games13Host.KediFareStep call presses
 * one key, and the colliders met are kept in the set shared across a test's steps. PlayFirstLevel
 * checks the cat count per stage, starts stage 0 and stores the returned object in the static
 * starter so the tests can read its score panel. One test walks into walls, eats the cheese, wins
 * and starts the next level. The other walks into a cat and loses.
 */
using System.Collections.Generic;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.KediFare;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using Xunit;

public class KediFareTests
{
    /// <summary>
    /// Shared across this class's tests; each PlayFirstLevel call overwrites it.
    /// </summary>
    static ValnoVo starter;

    static KediFareGameDm PlayFirstLevel()
    {
        var dm = Games13Host.OpenLevelMenu<KediFareGameDm>("kediFare");
        Assert.Equal(new[] { 2, 2, 3 }, dm.stageList.ConvertAll(l => l.catCount));
        // Waits until the manager exists and has its player.
        starter = GameHost.PlayLevel(0, "kediFare", () => KediFareGameManager.Instance?.player != null);
        return dm;
    }

    [Fact]
    public void TheMouseWalksTheGridPastWallsAndEatingAllTheCheeseWins()
    {
        var dm = PlayFirstLevel();
        var manager = KediFareGameManager.Instance;
        var mouse = manager.player.transform;
        var met = new HashSet<Collider2D>();

        Games13Host.KediFareStep(KeyCode.UpArrow, met);
        Games13Host.KediFareStep(KeyCode.LeftArrow, met);
        // Up and left are both blocked, so the mouse is still at the origin.
        Assert.Equal(Vector3.zero, mouse.position);
        Games13Host.KediFareStep(KeyCode.RightArrow, met);
        // One step right moves 0.6 units onto cheese worth 10.
        Assert.Equal(new Vector3(0.6f, 0, 0), mouse.position);
        Assert.Equal(10, manager.score);
        Assert.False(manager.gameOver);
        Games13Host.KediFareStep(KeyCode.RightArrow, met);

        // The second step right takes the last cheese, the score reaches 15 and the level is won.
        Assert.True(manager.gameOver);
        Assert.Equal("15", manager.scoreText.text);
        Assert.Equal("Kazandin", GmEffectPlayer.ins.currEffectName);
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        // ceil(15 * 2 cats / 10 / 20) = 1
        Assert.Equal(" +1", starter.scorePanel.skillCoinView.newCountLabel.text);
        Assert.False(dm.stageList[1].reg.locked);

        // The next level starts from no score.
        EngineHost.RunFrames(30);
        UnityEngine.EventSystems.EventSystem.SimulateClick(starter.scorePanel.nextStageBtn.gameObject);
        // Waits until stage index 1 is current and gameOver has been cleared.
        Assert.True(EngineHost.RunUntil(() => dm.currentLevel?.index == 1 && !manager.gameOver, 60));
        Assert.Equal(0, manager.score);
        Assert.Equal("0", manager.scoreText.text);
    }

    [Fact]
    public void ACatTouchingTheMouseLosesTheLevel()
    {
        PlayFirstLevel();
        var manager = KediFareGameManager.Instance;
        var met = new HashSet<Collider2D>();
        // Three steps down bring the mouse onto a cat.
        for (var i = 0; i < 3; i++)
            Games13Host.KediFareStep(KeyCode.DownArrow, met);

        Assert.True(manager.gameOver);
        Assert.Equal("Kaybettin", GmEffectPlayer.ins.currEffectName);
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
        // After the loss the mouse's body is switched to static.
        Assert.Equal(RigidbodyType2D.Static, manager.player.GetComponent<Rigidbody2D>().bodyType);
    }
}
