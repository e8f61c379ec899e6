/*
 * Opens the sliding-tile menu, starts level 0 and solves it with the click sequence from
 * Games13Host.SolveKareYapboz. initialScore starts at 80 and loses 5 for each player move. The
 * panel score then multiplies what remains by a speed factor, and the test rebuilds that number
 * from the scene's own fields. Stars, coins and unlocking the next stage are checked too.
 */
using System.Linq;
using Assets.Scripts.Games.KareYapboz;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class KareYapbozTests
{
    [Fact]
    public void TheShuffledPictureIsSolvedBySlidingTilesIntoTheGapAndScoresFromTheBudgetLeft()
    {
        var dm = Games13Host.OpenLevelMenu<KareYapbozDm>("kareYapboz");
        Assert.Equal(41, dm.stageList.Count);
        // Stages 0, 13 and 40 have difficulties 1, 2 and 3.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 0, 13, 40 }.Select(i => dm.stageList[i].difficulty));
        var starter = GameHost.PlayLevel(0, "kareYapboz", () => GameHost.Find<KareYapbozPlayScene>()?.boardView.isPlaying == true);
        var scene = GameHost.Find<KareYapbozPlayScene>();
        var board = scene.boardView;
        // The prefab block kept under the board is excluded, leaving 8 tiles beside the gap.
        Assert.Equal(8, board.GetComponentsInChildren<KareYapbozBlockView>().Count(b => b != board.blockPrefab));
        // Level 1 at difficulty 1: 100 points, less 5 for each of the 4 shuffling moves.
        Assert.Equal(80, scene.initialScore);
        // At least one tile starts off its correct cell.
        Assert.Contains(board.GetComponentsInChildren<KareYapbozBlockView>(), b => b.rowIndex != b.correctRowIndex || b.colIndex != b.correctColIndex);

        var clicks = Games13Host.SolveKareYapboz(board);
        foreach (var block in clicks)
        {
            EventSystem.SimulateClick(block.btn.gameObject);
            EngineHost.RunFrames(3);
        }
        Assert.False(board.isPlaying);
        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        // For example, 6 clicks leave 80 - 30 = 50.
        Assert.Equal(80 - 5 * clicks.Count, scene.initialScore);
        // For example, initialScore 50 and passedTime 8 give 20/8 = 2.5, truncated to 2, so 50 +
        // 100 = 150.
        var score = 10 * 5 + scene.initialScore * (int)(20f / scene.passedTime);
        Assert.Equal(score.ToString(), starter.scorePanel.fieldsHolder.GetComponentsInChildren<Assets.Scripts.Games.Common.GameScoreView.GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(3, starter.scorePanel.headerView.starCount);
        Assert.Equal(" +6", starter.scorePanel.skillCoinView.newCountLabel.text);
        Assert.False(dm.stageList[1].reg.locked);
    }
}
