/*
 * Animates a color button between its selected and unselected looks. Selecting slides the icon to
 * x 6.4, tilts it 18 degrees and scales the button to 1.1; deselecting tweens back to x 11.4, no
 * tilt and scale 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.ColoringBook.ColoringBookUI
{

    public class CLBSelectColorBtn : MonoBehaviour
    {
        public Image icon;
        bool selected = false;



        internal void DeselectAction()
        {
            // The flag turns repeated calls into no-ops, so running tweens are not restarted.
            if (!this.selected)
            {
                return;
            }

            this.selected = false;


            var moveTarget = this.icon.transform as RectTransform;
            moveTarget.DOAnchorPosX(11.4f, 0.6f);
            moveTarget.DORotate(new Vector3(0, 0, 0), 0.6f);

            this.transform.DOScale(1f, 0.4f);
        }


        internal void SelectAction()
        {
            if (this.selected)
            {
                return;
            }

            this.selected = true;

            var moveTarget = this.icon.transform as RectTransform;

            moveTarget.DOAnchorPosX(6.4f, 0.6f);
            moveTarget.DORotate(new Vector3(0, 0, 18), 0.6f);

            this.transform.DOScale(1.1f, 0.4f);
        }
    }
}
