/*
 * Describes one side of a puzzle piece: which side it is, whether its bubble is Linear, Inner or
 * Outher, and its end points and bubble points. Revert produces the matching edge for the
 * neighbor. GetEdgeSize turns the direction into how far the piece's outer rectangle extends past
 * its cell on that side.
 */
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    [System.Serializable]
    public class PuzzlePieceEdgeDm
    {
        public PuzzleBubbleDirecton bubbleDirection;
        /// <summary>
        /// 雕花属于哪个片段
        /// </summary>
        public int ownerIndex;

        public PuzzleEdgeType edgeType;

        [SerializeField]
        public Vector2 startPoint;

        [SerializeField]
        public Vector2 endPoint;

        [SerializeField]
        public Vector2 bubbleStartPoint;

        [SerializeField]
        public Vector2 bubbleEndPoint;

        [SerializeField]
        public Vector2 bubleTopPoint;

        [SerializeField]
        public Vector2 bubleEdge0Point;

        [SerializeField]
        public Vector2 bubleEdge1Point;

        public PuzzlePieceEdgeDm(PuzzleEdgeType _edgeType)
        {
            this.edgeType = _edgeType;
        }

        public void InitLinearData()
        {
            // Linear edges add nothing to the piece's outer size.
            bubbleDirection = PuzzleBubbleDirecton.Linear;
        }

        public PuzzlePieceEdgeDm Revert(PuzzleEdgeType _edgeType)
        {
            // Copies the points into a new edge of the given side and swaps Inner and Outher. Any
            // other direction, such as Linear, is not copied, so the new edge keeps the enum's
            // default value.
            var newInst = new PuzzlePieceEdgeDm(_edgeType);
            newInst.startPoint = this.startPoint;
            newInst.endPoint = this.endPoint; ;

            newInst.startPoint = this.startPoint;
            newInst.endPoint = this.endPoint;

            if (this.bubbleDirection == PuzzleBubbleDirecton.Inner)
            {
                newInst.bubbleDirection = PuzzleBubbleDirecton.Outher;
            }
            else if (this.bubbleDirection == PuzzleBubbleDirecton.Outher)
            {
                newInst.bubbleDirection = PuzzleBubbleDirecton.Inner;
            }
            return newInst;
        }

        public float  GetEdgeSize()
        {
            // Linear adds 0, Inner adds cellEdgeOffsetWidth, and any other direction adds
            // cellOutherWidth.
            if (this.bubbleDirection == PuzzleBubbleDirecton.Linear)
            {
                return 0;
            }
            if (this.bubbleDirection == PuzzleBubbleDirecton.Inner)
            {
                return JigsawMetrics.cellEdgeOffsetWidth;
            }
            else
            {
                return JigsawMetrics.cellOutherWidth;
            }
        }
    }
}
