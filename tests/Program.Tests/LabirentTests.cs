/*
 * Plays the first maze stage by dragging the finger to pixel points. PlayFirstLevel checks the
 * stage order, starts the first stage and checks that the character begins at pixel (70,315). The
 * path walked is painted red on the cover texture. One test reaches the end after one wall hit.
 * Another spends all ten lives and then shows the answer image. A third lets the 45-second timer
 * run out.
 */
using System.Linq;
using Assets.Scripts.Games.Common;
using Assets.Scripts.Games.Labirent;
using Assets.Scripts.Games.Labirent.LabirentModel;
using Assets.Scripts.Mdl.Media.Sound;
using UnityEngine;
using Xunit;

public class LabirentTests
{
    /// <summary>
    /// Shared across this class's tests; each PlayFirstLevel call overwrites it.
    /// </summary>
    static ValnoVo starter;

    // The maze's corridor runs along the rows 300..329: start area x 40..99, path to 739, end area to 799.
    static LabirentGameScene PlayFirstLevel()
    {
        var dm = Games13Host.OpenLevelMenu<LabirentDm>("labirent");
        // Sorted by difficulty: the second stage of the file (difficulty 1) comes first.
        Assert.Equal(new[] { "thumb_lab_yol", "thumb_lab_kopru" }, dm.stageList.Select(s => s.iconName));
        // Waits until the static stageData has been set.
        starter = GameHost.PlayLevel(0, "labirent", () => LabirentGameScene.stageData != null);
        var scene = LabirentGameScene.instance;
        EngineHost.RunFrames(30);
        // Positions are compared within half a pixel through Vector2Comparer.
        Assert.Equal(new Vector2(70, 315), LbrCordinateUtils.GetWordToPixelPosition(scene.character.transform.position), new Vector2Comparer());
        return scene;
    }

    class Vector2Comparer : System.Collections.Generic.IEqualityComparer<Vector2>
    {
        public bool Equals(Vector2 a, Vector2 b) => Vector2.Distance(a, b) < 0.5f;
        /// <summary>
        /// Every vector gets the same hash, so equality is decided by Equals alone.
        /// </summary>
        public int GetHashCode(Vector2 v) => 0;
    }

    [Fact]
    public void TheFingerAlongThePathReachesTheEndAndAWallHitCostsALife()
    {
        var scene = PlayFirstLevel();
        var cover = scene.maze.coverImg.sprite.texture;
        Games13Host.LabirentDragTo(400, 315);
        // The path is painted both at the point passed and back in the start area.
        Assert.Equal(Color.red, cover.GetPixel(300, 315));
        Assert.Equal(Color.red, cover.GetPixel(50, 310));

        // Into the wall: the character stays and a life goes.
        var at = scene.character.transform.position;
        Games13Host.LabirentDragTo(400, 400);
        Assert.Equal(at, scene.character.transform.position);
        // One hit out of ten lowers the ratio from 1 to 0.9.
        Assert.Equal(0.9f, scene.coinProgressView.progressRatio, 3);

        Games13Host.LabirentDragTo(780, 315);
        Assert.True(scene.isGameEnd);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        Assert.Equal("Kazandin", GmEffectPlayer.ins.currEffectName);
        // 9 of 10 lives on a level of difficulty 1: 90 points, 2 stars, 9 coins.
        Assert.Equal("90", starter.scorePanel.fieldsHolder.GetComponentsInChildren<Assets.Scripts.Games.Common.GameScoreView.GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(2, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +9", starter.scorePanel.skillCoinView.newCountLabel.text);
        // Winning stage 0 unlocks stage 1.
        Assert.False(LabirentDm.currentDm.stageList[1].reg.locked);
    }

    [Fact]
    public void TheTenthWallHitLosesAndTheAnswerImageShowsOnDemand()
    {
        var scene = PlayFirstLevel();
        // Goes into the corridor first, so that each later drag leaves the path into a wall.
        Games13Host.LabirentDragTo(120, 315);
        for (var i = 0; i < LabirentGameScene.TOTAL_HIT_NUM; i++)
        {
            Games13Host.LabirentDragTo(120, 400);
            // Runs 25 frames after each hit before the next drag.
            EngineHost.RunFrames(25);
        }
        Assert.True(scene.isGameEnd);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        // With all lives gone the progress ratio is 0.
        Assert.Equal(0f, scene.coinProgressView.progressRatio);
        Assert.Equal(0, starter.scorePanel.headerView.starCount);

        // TickBtnAction swaps the cover for the stage's answer sprite.
        scene.TickBtnAction();
        Assert.Equal("lab_yol_cozum", scene.maze.coverImg.sprite.name);
    }

    [Fact]
    public void TheTimeRunningOutLoses()
    {
        var scene = PlayFirstLevel();
        Assert.Equal(45f, scene.timerView.startSecond);
        Games13Host.LabirentDragTo(400, 315);
        // The limit of 45 × 31 = 1395 leaves room past the 45-second timer.
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 45 * 31));
        Assert.True(scene.isGameEnd);
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
    }
}
