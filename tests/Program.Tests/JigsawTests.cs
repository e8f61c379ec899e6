/*
 * Plays jigsaw level 0 and checks the whole round: pieces cut from the picture, scattered, then
 * dragged onto their places, where they snap, join groups and end the level with a score. A second
 * test drops a corner piece too far away before dropping it close. A theory builds difficulty 2
 * and 3 boards directly on a PuzzleTable and checks their edge shapes. DragTo turns a board target
 * in anchored units into screen points and then simulates the drag in 4 steps.
 */
using System.Linq;
using Assets.Scripts.Games.Common.GameScoreView;
using Assets.Scripts.Games.JigsawPuzzle;
using Assets.Scripts.Games.JigsawPuzzle.gameModel;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class JigsawTests
{
    // A drag of the piece from where it lies to the board point target (anchored units), in screen points.
    static void DragTo(JigsawCellView cell, Vector2 target)
    {
        var from = (Vector2)cell.rectTr.position;
        // The anchored offset is scaled into screen points. For example, a piece at (100,50) with
        // target (130,40) and a parent scale of 2 ends at start + (60,-20). Only the x scale is
        // used, so the board must be scaled the same in x and y.
        var to = from + (target - cell.rectTr.anchoredPosition) * cell.rectTr.parent.lossyScale.x;
        EventSystem.SimulateDrag(cell.gameObject, from, to, 4);
    }

    [Fact]
    public void ThePiecesAreCutScatteredAndDraggedIntoPlaceWhereTheySnapAndJoinUntilTheLevelIsWon()
    {
        var starter = Games12Host.Play<JigsawDm>("yapboz", 0, out var dm);
        Assert.Equal(36, dm.stageList.Count);
        // Only the first stage of each block of 12 is checked: stages 0, 12 and 24 give 1, 2, 3.
        Assert.Equal(new[] { 1, 2, 3 }, dm.stageList.Where((s, i) => i % 12 == 0).Select(s => s.difficulty));
        var scene = GameHost.Find<JigsawPlayScene>();
        EngineHost.RunFrames(300);

        // Difficulty 1: a 4x3 board; each piece is cut from the picture at its place and lies somewhere else.
        var cells = scene.viewList.Cast<JigsawCellView>().ToArray();
        Assert.Equal(12, cells.Length);
        var first = cells[0];
        Assert.Equal((int)first.pieceDm.textureRect.width, first.cellImg.sprite.texture.width);
        // No piece starts on its own place.
        Assert.All(cells, c => Assert.NotEqual(c.pieceDm.outherRect.position, c.rectTr.anchoredPosition));

        foreach (var cell in cells)
            DragTo(cell, cell.pieceDm.outherRect.position + new Vector2(5, -5));
        Assert.All(cells, c => Assert.NotNull(c.groupDm));
        // Only the pieces flagged as border pieces are expected to be fixed to the border.
        Assert.All(cells.Where(c => c.pieceDm.hasBorderNeighbor), c => Assert.True(c.IsFixedToBorder()));
        Assert.All(cells, c => Assert.Equal(c.pieceDm.outherRect.position, c.rectTr.anchoredPosition));

        Assert.True(EngineHost.RunUntil(() => starter.scorePanel != null, 60));
        // passedTime is private, so it is read by reflection to rebuild the expected score.
        var passed = (float)typeof(JigsawPlayScene).GetField("passedTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scene);
        var panel = starter.scorePanel;
        Assert.Equal(3, panel.headerView.starCount);
        // The score is 10*5 + 100*(int)(20/passedTime). For example, passedTime 8 gives 20/8 =
        // 2.5, truncated to 2, so 250. Any passedTime over 20 leaves just 50.
        Assert.Equal((10 * 5 + 100 * (int)(20f / passed)).ToString(), panel.fieldsHolder.GetComponentsInChildren<GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +6", panel.skillCoinView.newCountLabel.text);
        // Winning stage 0 unlocks stage 1.
        Assert.False(dm.stageList[1].reg.locked);
    }

    [Fact]
    public void APieceDroppedOutOfReachOfItsPlaceStaysLooseAndCanBeDraggedOn()
    {
        Games12Host.Play<JigsawDm>("yapboz", 0, out _);
        var scene = GameHost.Find<JigsawPlayScene>();
        EngineHost.RunFrames(300);
        var corner = scene.viewList[0, 0];
        // At 20 units to the right the piece stays loose and joins no group.
        DragTo(corner, corner.pieceDm.outherRect.position + new Vector2(20, 0));
        Assert.False(corner.IsFixedToBorder());
        Assert.Null(corner.groupDm);
        // At 17 units up the same piece snaps, so the snap reach covers 17 units but not 20 along
        // these axes.
        DragTo(corner, corner.pieceDm.outherRect.position + new Vector2(0, 17));
        Assert.True(corner.IsFixedToBorder());
        Assert.Equal(corner.pieceDm.outherRect.position, corner.rectTr.anchoredPosition);
    }

    [Theory]
    [InlineData(2, 6, 8)]
    [InlineData(3, 9, 12)]
    public void ALevelsBoardHasStraightOuterEdgesAndNeighboursThatFitTabIntoSlot(int difficulty, int rows, int cols)
    {
        var table = new PuzzleTable(new Vector2(800, 600));
        if (difficulty == 2) table.GenerateForLevel2(); else table.GenerateForLevel3();
        Assert.Equal((rows, cols), (table.pieces.GetLength(0), table.pieces.GetLength(1)));
        // For an 800-wide picture this is 800/8 = 100 at difficulty 2 and 800/12 ≈ 66.667 at
        // difficulty 3, compared to 3 decimals.
        Assert.Equal(800f / cols, JigsawMetrics.cellCenterWidth, 3);
        foreach (var piece in table.pieces)
        {
            // The bottom edge is straight exactly on row 0, and the right edge exactly on the last
            // column.
            Assert.Equal(piece.rowIndex == 0, piece.bottomEdgeDm.bubbleDirection == PuzzleBubbleDirecton.Linear);
            Assert.Equal(piece.colIndex == cols - 1, piece.rightEdgeDm.bubbleDirection == PuzzleBubbleDirecton.Linear);
            // hasBorderNeighbor is true exactly on the outer ring of the board.
            Assert.Equal(piece.rowIndex == 0 || piece.rowIndex == rows - 1 || piece.colIndex == 0 || piece.colIndex == cols - 1, piece.hasBorderNeighbor);
            if (piece.rightPiece != null)
                Assert.Equal(3, (int)piece.rightEdgeDm.bubbleDirection + (int)piece.rightPiece.leftEdgeDm.bubbleDirection);
            if (piece.topPiece != null)
                Assert.Equal(3, (int)piece.topEdgeDm.bubbleDirection + (int)piece.topPiece.bottomEdgeDm.bubbleDirection);
        }
    }
}
