/*
 * Builds the grid of puzzle pieces for a level. GenerateCells updates JigsawMetrics and stores
 * grid and image sizes in static fields shared by every instance. It then makes three passes:
 * create pieces row by row, then link neighbors and compute top and bottom edges, then compute
 * left and right edges and outer rectangles. Row 0 is the bottom row, since bottomPiece points to
 * row r - 1.
 */
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.gameModel
{
    public class PuzzleTable
    {


        //行数
        public static int rowCount;
        // 列数
        public static int colCount;

        public static int imgWidth;

        public static int imgHeight;

        /// <summary>
        /// Indexed [row, column], with row 0 at the bottom.
        /// </summary>
        public PuzzlePieceDm[,] pieces;

        public static int cellWidth;
        public static int cellHeight;

        Vector2 gridSize;
        public PuzzleTable(Vector2 gridSize)
        {
            this.gridSize = gridSize;
        }

        public void GenerateForLevel1()
        {
            // The presets differ only in grid size on an 800×600 image: 4×3, 8×6 and 12×9, given
            // as columns × rows.
            GenerateCells(4, 3, 800, 600);
        }

        public void GenerateForLevel2()
        {
            GenerateCells(8, 6, 800, 600);
        }

        public void GenerateForLevel3()
        {
            GenerateCells(12, 9, 800, 600);
        }

        public void GenerateCells(int _colCount,int _rowCount, int _imgWidth,int _imgHeight)
        {
            JigsawMetrics.UpdateMetricInfo(gridSize,_rowCount, _colCount);
            rowCount = _rowCount;
            colCount = _colCount;
            imgWidth = _imgWidth;
            imgHeight = _imgHeight;

            // Integer division is used. For example, 800 / 8 columns gives 100 and 600 / 6 rows
            // gives 100; any remainder is dropped.
            cellWidth = imgWidth / colCount;
            cellHeight = imgHeight / rowCount;

            pieces = new PuzzlePieceDm[_rowCount, _colCount];
            int index = 0;

            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    var pieceDm = new PuzzlePieceDm(index, r, c);
                    this.pieces[r, c] = pieceDm;
                    index++;
                }
            }

            // Linking and top/bottom edges share one pass because the piece below (r - 1) was
            // handled in an earlier row, so its top edge already exists when this piece flips it
            // into its bottom edge.
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    var pieceDm = pieces[r, c];
                    if (c > 0) pieceDm.leftPiece = pieces[r, c - 1];
                    if (c != colCount - 1) pieceDm.rightPiece = pieces[r, c + 1];
                    if (r > 0) pieceDm.bottomPiece = pieces[r - 1, c];
                    if (r != rowCount - 1) pieceDm.topPiece = pieces[r + 1, c];

                    pieceDm.CalculateTopAndBottomEdges();
                }
            }

            // A separate pass is needed because CalcOutherRect reads all four edges. Left edges
            // come from the left neighbor's right edge, which is computed just before in the same
            // row.
            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    var pieceDm = pieces[r, c];
                    pieceDm.CalculateLeftAndRightEdges();

                    pieceDm.CalcOutherRect();
                }
            }
        }
    }
}
