/*
 * Lays out a fixed rows-by-columns grid of cell RectTransforms inside this object's rect. InitGrid
 * must run first: it stores the counts and cell size, allocates the cell array and computes equal
 * gaps between cells and edges. When a gap would fall below 12 units, it shrinks the cell size
 * uniformly. AddGridCell then sizes each cell and places it by its column and row index.
 */
using UnityEngine;

namespace Assets.Scripts.Common.CommonUI.UIComps
{
    public class FenbetoFixedUIGrid : MonoBehaviour
    { 
        public RectTransform rectTransform;

        public int colCount;
        public int rowCount;

        public float cellWidth;
        public float cellHeight;


        public RectTransform[,] cells;

        float verticalSpace;
        float horizontalSpace;

        float minVerticalSpace = 12f;
        float minHorizontalSpace = 12;

        void Awake()
        {
            rectTransform = transform as RectTransform;
        }


        public void InitGrid(int colCount, int rowCount, float _cellWidth, float _cellHeight)
        {
            rectTransform = transform as RectTransform;
            this.colCount = colCount;
            this.rowCount = rowCount;
            cellWidth = _cellWidth;
            cellHeight = _cellHeight;
            // Indexed [row, column]. AddGridCell writes in that order, and indices outside the
            // counts given here throw.
            cells = new RectTransform[rowCount, colCount];

            var usedSpace = rectTransform.rect.width - (colCount * cellWidth);
            horizontalSpace = usedSpace / (colCount + 1);

            var usedVerticalSpace = rectTransform.rect.height - (rowCount * cellHeight);
            verticalSpace = usedVerticalSpace / (rowCount + 1);

            // actual functionality 
            var xScale = 1f;
            var yScale = 1f;
            if (horizontalSpace < minHorizontalSpace)
            {
                var totalWidth = rectTransform.rect.width;
                // Example: width 500 with 4 columns of 120 leaves 20 to split over 5 gaps, 4 each,
                // which is under 12, so xScale becomes (500 - 60) / 4 / 120, about 0.917.
                xScale = (rectTransform.rect.width - (minHorizontalSpace * (colCount + 1))) / this.colCount / cellWidth;
            }

            if (verticalSpace < minVerticalSpace)
            {
                var totalHeight = rectTransform.rect.height;
                yScale = (rectTransform.rect.height - (minVerticalSpace * (rowCount + 1))) / this.rowCount / cellHeight;

            }

            // The smaller scale is applied to both dimensions so cells keep their aspect ratio.
            // The gaps are then recomputed from the shrunken cells.
            var appliableScale = Mathf.Min(xScale, yScale);

            if (appliableScale != 1f)
            {
                cellWidth = appliableScale * cellWidth;
                cellHeight = appliableScale * cellHeight;

            
                usedSpace = rectTransform.rect.width - (colCount * cellWidth);
                horizontalSpace = usedSpace / (colCount + 1);

                usedVerticalSpace = rectTransform.rect.height - (rowCount * cellHeight);
                verticalSpace = usedVerticalSpace / (rowCount + 1);
            }
        }

        public void AddGridCell(GameObject cellObject, int colIndex, int rowIndex)
        {

            var rectTransform = cellObject.transform as RectTransform;
            cells[rowIndex, colIndex] = rectTransform;

            // Column c starts after c cells and c + 1 gaps. For example, with cell width 110 and
            // gap 12, column 2 sits at 2*110 + 3*12 = 256.
            var cellX = colIndex * cellWidth + horizontalSpace * (colIndex +1);
            var cellY = rowIndex * cellHeight + verticalSpace * (rowIndex + 1);

            var calculatedPosition = new Vector2(cellX, cellY);

            rectTransform.sizeDelta = new Vector2(cellWidth, cellHeight);
            rectTransform.anchoredPosition = calculatedPosition;
        }

        public void BuildGrid()
        {

        }
    }
}
