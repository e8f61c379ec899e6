/*
 * ScrollRect for the example grid that scrolls a selected item into view. Drag events pass through
 * an allow gate that always returns true, so dragging behaves like the base ScrollRect.
 * OnItemSelected leads to SnapToLayoutYRegardToPivot, which tweens the content's y over one second
 * when the item's top is above the viewport or its bottom is below it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lms.Elifba.EbParts
{
    public class ExExampleGridScrollRect : ScrollRect
    {
        public CanvasGroup cg;

        protected override void Awake()
        {
            base.Awake();
            cg = GetComponent<CanvasGroup>();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if(!allow)
                return;
            base.OnBeginDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (!allow)
                return;

            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (!allow)
                return;

            base.OnEndDrag(eventData);
        }

        public bool allow
        {
            get
            {
                return true;
            }
        }


        public void OnItemSelected(RectTransform _rect)
        {
            SnapToLayoutYRegardToPivot(_rect);
        }

        public void SnapToLayoutYRegardToPivot(RectTransform target)
        {
            // Does nothing while the vertical scrollbar object is inactive; verticalScrollbar must
            // be assigned.
            if (!verticalScrollbar.gameObject.activeSelf)
                return;


            viewport.ForceUpdateRectTransforms();
            var pos = target.anchoredPosition;
            var viewHeight = viewport.rect.height;
            var targetPivotY = target.pivot.y;
            var targetHeight = target.rect.height;
            // The same offset is used above and below the anchored y. With pivot 0.5 and height
            // 100, the top is y + 50 and the bottom is y - 50.
            var pivotOffset = (1f - targetPivotY) * targetHeight;

            var topY = pos.y + pivotOffset;
            var bottomY = pos.y - pivotOffset;

            // Converts to distances below the viewport top, where a negative value means above it.
            // For example, an item with top -200 and bottom -300, content y 0 and view height 250
            // gives 200 and 300, so the bottom case moves the content to 50.
            var topYOfContent = (topY + content.anchoredPosition.y) * -1;
            var bottomYOfContent = (bottomY + content.anchoredPosition.y) * -1;

            var targetPos = target.anchoredPosition;

            //ilk item
            if (topYOfContent < 0)
            {
                // Places the item's top at the viewport top.
                var destPosY = -topY;
                content.DOAnchorPosY(destPosY, 1);
            }
            else if (bottomYOfContent > viewHeight) //son item
            {
                var off = 0;
                var delta = (bottomYOfContent - viewHeight) + off;
                var curry = content.anchoredPosition.y;
                var destY = curry + delta;

                content.DOAnchorPosY(destY, 1);
            }
        }
    }
}
