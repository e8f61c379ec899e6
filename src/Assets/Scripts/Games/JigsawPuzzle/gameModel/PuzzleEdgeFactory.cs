/*
 * Static helpers that build edge models for a puzzle piece. The four linear creators place a
 * straight edge on one side of the piece's innerRect and mark it Linear. The two random creators
 * set the edge side and pick Inner or Outher with a coin flip, without filling in any points.
 * PuzzlePieceDm calls these while PuzzleTable fills the grid.
 */
using Assets.Scripts.Common.Belnovio;
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    public class PuzzleEdgeFactory
    {
        public static PuzzlePieceEdgeDm CreateRightEdge(PuzzlePieceDm target)
        {
            return null;
        }

        public static PuzzlePieceEdgeDm CreateTopEdge2(PuzzlePieceDm target)
        {
            if (target.colIndex != 0)
            {
                var leftX = target.leftPiece.topRightVertex;
            }

            if (target.colIndex == PuzzleTable.colCount - 1)
            {
            }
            else
            {
                var max = target.innerRect.xMax;
            }
            if (target.colIndex == 0)
            {
            }
            else
            {
                var leftX = target.leftPiece.topRightVertex;
            }

            if (target.rowIndex == PuzzleTable.rowCount - 1)
            {
                var x = target.leftPiece.topRightVertex;
            }
            else
            {
                var x = target.leftPiece.topRightVertex;
            }

            return null;
        }

        public static PuzzlePieceEdgeDm CreateRandomTopEdge(PuzzlePieceDm target)
        {
            var edm = new PuzzlePieceEdgeDm(PuzzleEdgeType.Top);

            var rect = target.innerRect;
            // The neighbor that shares this edge later receives the opposite direction through
            // Revert, so this flip decides both pieces.
            edm.bubbleDirection = RandomUtil.NextBool() ? PuzzleBubbleDirecton.Outher : PuzzleBubbleDirecton.Inner;

            return edm;
        }

        public static PuzzlePieceEdgeDm CreateRandomRightEdge(PuzzlePieceDm target)
        {
            var edm = new PuzzlePieceEdgeDm(PuzzleEdgeType.Right);

            var rect = target.innerRect;
            edm.bubbleDirection = RandomUtil.NextBool() ? PuzzleBubbleDirecton.Outher : PuzzleBubbleDirecton.Inner;

            return edm;
        }

        public static PuzzlePieceEdgeDm CreateLinearLeftEdge(PuzzlePieceDm target)
        {
            var edm = new PuzzlePieceEdgeDm(PuzzleEdgeType.Left);
            var rect = target.innerRect;
            // The left edge runs from rect.y up to rect.y + height at the rect's x. For example, a
            // rect at (100,50) of size 100×80 gives (100,50) to (100,130).
            edm.startPoint = new Vector2(rect.x, rect.y);
            edm.endPoint = new Vector2(rect.x, rect.y + rect.height);
            edm.InitLinearData();
            return edm;
        }

        public static PuzzlePieceEdgeDm CreateLinearRightEdge(PuzzlePieceDm target)
        {
            var edm = new PuzzlePieceEdgeDm(PuzzleEdgeType.Right);
            var rect = target.innerRect;
            // Same vertical span, placed at x + width.
            edm.startPoint = new Vector2(rect.x + rect.width, rect.y);
            edm.endPoint = new Vector2(rect.x + rect.width, rect.y + rect.height);
            edm.InitLinearData();
            return edm;
        }

        public static PuzzlePieceEdgeDm CreateLinearBottomEdge(PuzzlePieceDm target)
        {
            var edm = new PuzzlePieceEdgeDm(PuzzleEdgeType.Bottom);
            var rect = target.innerRect;
            // Runs left to right along rect.y. PuzzleTable links bottomPiece to the row below, so
            // y grows upward and this is the lower side.
            edm.startPoint = new Vector2(rect.x, rect.y);
            edm.endPoint = new Vector2(rect.x + rect.width, rect.y);
            edm.InitLinearData();
            return edm;
        }

        public static PuzzlePieceEdgeDm CreateLinearTopEdge(PuzzlePieceDm target)
        {
            var edm = new PuzzlePieceEdgeDm(PuzzleEdgeType.Top);
            var rect = target.innerRect;
            // Runs left to right along rect.y + height, the same line as the upper neighbor's
            // bottom edge.
            edm.startPoint = new Vector2(rect.x, rect.y + rect.height);
            edm.endPoint = new Vector2(rect.x + rect.width, rect.y + rect.height);
            edm.InitLinearData();
            return edm;
        }

    }
}
