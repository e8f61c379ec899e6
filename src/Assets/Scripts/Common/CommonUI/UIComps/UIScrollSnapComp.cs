using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common.CommonUI.UIComps
{
    /// <summary>
    /// Sits on a vertical ScrollRect and tweens its content so that a list item's layout position
    /// (its pivot) comes to the top of the viewport, moved down by -offset: an offset of -10 leaves
    /// 10 units above the pivot, and minus half the item's height puts the top edge of a
    /// centre-pivoted item at the top. The scroll stops at either end of the content, so the last
    /// items only come as far up as the list allows.
    /// </summary>
    public class UIScrollSnapComp : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public float snapDuration = 0.5f;

        private Tween snapTween;

        void Awake()
        {
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>();
            }
        }

        public void SnapToLayoutY(RectTransform target, float offset)
        {
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>();
            }

            if (scrollRect == null || scrollRect.content == null || target == null)
                return;

            var content = scrollRect.content;
            var viewport = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.transform as RectTransform;
            var viewRect = viewport.rect;

            // How far the target's pivot now lies below the viewport's top edge.
            var targetY = viewport.InverseTransformPoint(target.position).y;
            var delta = viewRect.yMax - targetY + offset;

            // Content edges in viewport space; the move may neither pull the content's top below
            // the viewport's top nor lift its bottom above the viewport's bottom.
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var contentTop = float.MinValue;
            var contentBottom = float.MaxValue;
            foreach (var corner in corners)
            {
                var y = viewport.InverseTransformPoint(corner).y;
                contentTop = Mathf.Max(contentTop, y);
                contentBottom = Mathf.Min(contentBottom, y);
            }

            var minDelta = viewRect.yMax - contentTop;
            var maxDelta = Mathf.Max(minDelta, viewRect.yMin - contentBottom);
            delta = Mathf.Clamp(delta, minDelta, maxDelta);

            scrollRect.StopMovement();
            snapTween.Kill();
            snapTween = content.DOAnchorPosY(content.anchoredPosition.y + delta, snapDuration);
        }

        void OnDestroy()
        {
            snapTween.Kill();
        }
    }
}
