/*
 * Holds one jigsaw piece's grid position, neighbor links, four edge models and derived rectangles.
 * PuzzleTable constructs each piece and links neighbors, then calls CalculateTopAndBottomEdges on
 * every piece before CalculateLeftAndRightEdges and CalcOutherRect. That order matters because
 * shared edges are copied from an already computed neighbor: bottoms from the lower piece's top,
 * and lefts from the left piece's right. CalcOutherRect widens the cell by each edge's bubble size
 * and scales the result into textureRect. The edge directions also name the piece's template.
 */
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    public class PuzzlePieceDm
    {
        public Vector2 bottomRightVertex;
        public Vector2 topLeftVertex;
        public Vector2 bottomLeftVertex;
        public Vector2 topRightVertex;

        /// <summary>
        /// The cell without bubbles: column times cellCenterWidth, row times cellCenterHeight, one
        /// cell in size.
        /// </summary>
        public Rect innerRect;
        /// <summary>
        /// The cell grown by its edge bubbles. JigsawCellGroupDm uses its position as the piece's
        /// layout position.
        /// </summary>
        public Rect outherRect;
        /// <summary>
        /// outherRect with every component multiplied by JigsawMetrics.textureScale.
        /// </summary>
        public Rect textureRect;

        public PuzzlePieceDm leftPiece;
        public PuzzlePieceDm rightPiece;
        public PuzzlePieceDm topPiece;
        public PuzzlePieceDm bottomPiece;

        public int rowIndex;

        public int colIndex;

        public int pieceIndex;

        public PuzzlePieceEdgeDm rightEdgeDm;
        public PuzzlePieceEdgeDm topEdgeDm;
        public PuzzlePieceEdgeDm leftEdgeDm;
        public PuzzlePieceEdgeDm bottomEdgeDm;
        public JigsawCellView view;

        /// <summary>
        /// True when any of the four neighbors is missing, that is, the piece lies on the outer
        /// rim.
        /// </summary>
        public bool hasBorderNeighbor;

        public PuzzlePieceDm(int _pieceIndex,int _rowIndex, int _colIndex)
        {

            this.pieceIndex = _pieceIndex;
            this.rowIndex = _rowIndex;
            this.colIndex = _colIndex;
            // For example, with cellCenterWidth 100 and cellCenterHeight 80, row 2 column 3 gives
            // a rect at (300,160) of size 100×80.
            this.innerRect = new Rect(_colIndex * JigsawMetrics.cellCenterWidth, _rowIndex * JigsawMetrics.cellCenterHeight, JigsawMetrics.cellCenterWidth, JigsawMetrics.cellCenterHeight);
        }

        public void CalculateEdges()
        {
            topEdgeDm = PuzzleEdgeFactory.CreateRandomTopEdge(this);
            rightEdgeDm = PuzzleEdgeFactory.CreateRightEdge(this);

            topRightVertex = rightEdgeDm.endPoint;
            bottomRightVertex = rightEdgeDm.startPoint;

            topLeftVertex = topEdgeDm.startPoint;
        }

        public void CalculateLeftAndRightEdges()
        {
            // The first column gets a straight left edge and a random right edge, then returns
            // early.
            if (this.leftPiece == null)
            {
                leftEdgeDm = PuzzleEdgeFactory.CreateLinearLeftEdge(this);
                rightEdgeDm = PuzzleEdgeFactory.CreateRandomRightEdge(this);
                return;
            }

            if (rightPiece == null)
            {
                rightEdgeDm = PuzzleEdgeFactory.CreateLinearRightEdge(this);
                // Reuses the left neighbor's right edge with Inner and Outher swapped, so the two
                // sides of the shared edge have opposite directions.
                leftEdgeDm = leftPiece.rightEdgeDm.Revert(PuzzleEdgeType.Left);

            }
            else
            {
                rightEdgeDm = PuzzleEdgeFactory.CreateRandomRightEdge(this);
                leftEdgeDm = leftPiece.rightEdgeDm.Revert(PuzzleEdgeType.Left);
            }
        }


        public void CalcOutherRect()
        {
            var lX = 0f;
            var lY = 0f;
            var width = JigsawMetrics.cellCenterWidth;
            var height = JigsawMetrics.cellCenterHeight;



            // Moves left by the left edge's bubble size, except in column 0, whose left edge is
            // straight.
            lX = colIndex * JigsawMetrics.cellCenterWidth;
            if (colIndex != 0)
            {
                if (leftEdgeDm.bubbleDirection == PuzzleBubbleDirecton.Inner)
                {
                    lX = lX - JigsawMetrics.cellEdgeOffsetWidth;
                }
                else if (leftEdgeDm.bubbleDirection == PuzzleBubbleDirecton.Outher)
                {
                    lX = lX - JigsawMetrics.cellOutherWidth;
                }
            }

            lY = rowIndex * JigsawMetrics.cellCenterWidth;
            // Rows above row 0 move down by the bottom edge's bubble size in the same way.
            if (rowIndex != 0)
            {
                if (bottomEdgeDm.bubbleDirection == PuzzleBubbleDirecton.Inner)
                {
                    lY = lY - JigsawMetrics.cellEdgeOffsetWidth;
                }
                else if (bottomEdgeDm.bubbleDirection == PuzzleBubbleDirecton.Outher)
                {
                    lY = lY - JigsawMetrics.cellOutherWidth;
                }
            }

            // Each side adds its edge size. For example, width 100 with an Inner left edge and an
            // Outher right edge becomes 100 + cellEdgeOffsetWidth + cellOutherWidth; Linear sides
            // add 0.
            width = width + leftEdgeDm.GetEdgeSize() + rightEdgeDm.GetEdgeSize();
            height = height + topEdgeDm.GetEdgeSize() + bottomEdgeDm.GetEdgeSize();


            outherRect = new Rect(lX, lY, width, height);
            var scaleFactor = JigsawMetrics.textureScale;
            textureRect = new Rect(lX * scaleFactor, lY * scaleFactor, width * scaleFactor, height * scaleFactor);

            if (bottomPiece != null && topPiece != null && leftPiece != null && rightPiece != null)
            {
                hasBorderNeighbor = false;
            }
            else
            {
                hasBorderNeighbor = true;
            }
        }

        public void CalculateTopAndBottomEdges()
        {
            // The bottom row gets a straight bottom and a random top. The top row gets a straight
            // top and a bottom flipped from the piece below. Every other row gets a random top and
            // a flipped bottom.
            if (this.bottomPiece == null)
            {
                bottomEdgeDm = PuzzleEdgeFactory.CreateLinearBottomEdge(this);
                topEdgeDm = PuzzleEdgeFactory.CreateRandomTopEdge(this);
            }
            else if (this.topPiece == null)
            {
                topEdgeDm = PuzzleEdgeFactory.CreateLinearTopEdge(this);
                bottomEdgeDm = bottomPiece.topEdgeDm.Revert(PuzzleEdgeType.Bottom);
            }
            else
            {
                topEdgeDm = PuzzleEdgeFactory.CreateRandomTopEdge(this);
                bottomEdgeDm = bottomPiece.topEdgeDm.Revert(PuzzleEdgeType.Bottom);
            }
            // Corners are read from the end points of the top and bottom edges, so they reflect
            // only the points those edges carry.
            topRightVertex = topEdgeDm.endPoint;
            topLeftVertex = topEdgeDm.startPoint;
            bottomRightVertex = bottomEdgeDm.endPoint;
            bottomLeftVertex = bottomEdgeDm.startPoint;
        }
        public void CalculateBottomEdge()
        {
        }

        public string GetTemplateFileName()
        {
            // Joins the four directions' underlying enum values with underscores, in left, bottom,
            // right, top order.
            var left = (int)this.leftEdgeDm.bubbleDirection;
            var bottom = (int)this.bottomEdgeDm.bubbleDirection;
            var right = (int)this.rightEdgeDm.bubbleDirection;
            var top = (int)this.topEdgeDm.bubbleDirection;
            return left + "_" + bottom + "_" + right + "_" + top;
        }

    }
}
