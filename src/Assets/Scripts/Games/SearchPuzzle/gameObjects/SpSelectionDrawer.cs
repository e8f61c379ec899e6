/*
 * Draws the selection bar between two grid cells. SetStartCell fades the bar in and lays it over
 * the start cell; SetEndCell then stretches and rotates it from start to end, and Clear fades it
 * out and drops both cells.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Games.SearchPuzzle.gameObjects
{
    public class SpSelectionDrawer : MonoBehaviour
    {
        public SPGridCellView startCell;
        public SPGridCellView endCell;
        public RectTransform rect;
        public UnityEngine.UI.Image image;
        public CanvasGroup cg;

        void Start()
         {
             
         }

         void Awake()
         {
             
         }

        public void SetStartCell(SPGridCellView startCell)
        {
            this.startCell = startCell;
            cg.DOFade(1,1f);
            
            var cs = this.startCell.rect.sizeDelta;
            var cp = startCell.rect.anchoredPosition;

            var rectSd = rect.sizeDelta;

            rect.sizeDelta = cs;
            rect.anchoredPosition = cp;
            rect.SetSiblingIndex(50);
        }

        public void SetEndCell(SPGridCellView endCell)
        {
            // Without a start cell the first cell reached becomes the start, e.g. when a drag
            // begins outside the grid.
            if (!startCell)
            {
                SetStartCell(endCell);
                return;
            }

            this.endCell = endCell;
            UpdateBounds();
        }

        void UpdateBounds()
        {
            endCell.HoverAction();

            var p1 = startCell.rect.sizeDelta;
            var p2 = startCell.rect.anchoredPosition;
            var p3 = endCell.rect.anchoredPosition;

            var z1 = p1.magnitude;

            var v3 = p3 - p2;

            var sd1 = rect.sizeDelta;

            // Both ends move out by half a cell width along the line so the bar covers the end
            // cells. Example: start (0,0), end (200,0) and width 100 give ends (-50,0) and
            // (250,0), length 300, angle 0 and centre (100,0). With start equal to end the
            // direction is zero and the length is 0.
            var offs = p1.x / 2;
            var ofv = v3.normalized * offs;

            p2 -= ofv;
            p3 += ofv;

            v3 = p3 - p2;

            var v31 = v3.magnitude;
            var res = v3.y / v31;
            // Atan2 gives the line's angle in radians, converted to degrees for the z rotation; a
            // 45 degree line going right and down on screen gives -45.
            var ang = (Mathf.Atan2(v3.y, v3.x) * 180 / Mathf.PI);
            v31 = (p3 - p2).magnitude;
            sd1.x = v31;
            // The height is fixed at 100 whatever the cell size.
            sd1.y = 100f;
            rect.sizeDelta = sd1;
            var anchoredPos = (p2 + p3) / 2;
            var eu = rect.eulerAngles;
            eu.z = ang;
            rect.eulerAngles = eu;
            rect.anchoredPosition = anchoredPos;
            rect.SetSiblingIndex(50);
            Debug.Log($"update draw  ang : {ang}  len : {v31}");
        }

        public void Clear()
        {
            cg.DOFade(0, 1f);
            startCell = null;
            endCell = null;
        }

        public void EmphasizeAction()
        {
        }
    }
}
