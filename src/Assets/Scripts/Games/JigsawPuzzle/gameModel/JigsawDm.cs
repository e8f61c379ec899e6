/*
 * Game model for the jigsaw that exposes the current level's difficulty. JigsawMetrics holds
 * static sizes shared by the table and the views; they stay zero until UpdateMetricInfo computes
 * them from the board size and grid counts, and InitView reads cellScale from them.
 */
using Assets.Scripts.Games.Common.GameModel;
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    public class JigsawDm : GameBaseDm<JigsawDm, JigsawStageDm>
    {
        public int diff
        {
            get { return currentLevel.difficulty; }
        }
    }

    public class JigsawMetrics
    {
        public const float MASK_CENTER_WIDTH = 254.17f;
        public const float MASK_OUTHER_EDGE_WIDTH = 62.83F;
        public const float MASK_EDGE_OFFSET = 6f;
        public const float OUTHER_EDGE_RATİO = 0.24719676f;
        public const float EDGE_OFFSET = 0.023606248f;
        
        public static int rowCount;
        public static int colCount;
        public static int cellCount;
        public static float cellCenterWidth;
        public static float cellCenterHeight;
        public static float cellScale;
        public static float cellOutherWidth;
        public static float cellEdgeOffsetWidth;
        public static float textureScale;
        public static Vector2 boardSize;
        
        
        public const int TEXTURE_WIDTH = 800;
        public const int TEXTURE_HEIGHT = 600;
        
        /// <summary>
        /// Cells are square and sized by board width alone. Example: an 800-wide board with 4
        /// columns gives cellCenterWidth 200, cellScale 200 / 254.17 ≈ 0.787, cellOutherWidth ≈
        /// 49.4 and textureScale 800 / 800 = 1.
        /// </summary>
        public static void UpdateMetricInfo(Vector2 _boardSize, int _rowCount, int _colCount)
        {
            boardSize = _boardSize;
            colCount = _colCount;
            rowCount = _rowCount;
            cellCount = _colCount * _rowCount;
            
            cellCenterWidth = boardSize.x / colCount;
            cellCenterHeight = cellCenterWidth;
            cellScale = cellCenterWidth / MASK_CENTER_WIDTH;
            cellOutherWidth = MASK_OUTHER_EDGE_WIDTH * cellScale;
            cellEdgeOffsetWidth = 6f * cellScale;
            textureScale = TEXTURE_WIDTH / _boardSize.x;
        }
    }
}
