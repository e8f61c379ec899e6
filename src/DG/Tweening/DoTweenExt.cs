/*
 * Adds DOTween extension methods that build tweens on Image, CanvasGroup, Transform and
 * RectTransform properties. The fade and anchor-position overloads first write the start value
 * onto the target, so that value shows before the tween's first update, then tween from there. The
 * tweens created with DOTween.To or ToAlpha get SetTarget, so they can be found or killed through
 * their target. The axis tweens pass a Vector2 whose unused component is 0 and rely on the axis
 * constraint to leave that component unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DoTweenGraphicExt
    {
        public static Tweener DOFade(this Image target, float startValue, float endValue, float duration)
        {
            // Color is a struct, so the alpha is changed on a copy and the whole colour is then
            // written back.
            Color _startColor = target.color;
            _startColor.a = startValue;
            target.color = _startColor;

            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOFade(this CanvasGroup target, float startValue, float endValue, float duration)
        {
            target.alpha = startValue;

            // This resolves to DOTween's own CanvasGroup DOFade(endValue, duration), because this
            // overload takes three floats, so it does not call itself.
            return target.DOFade(endValue, duration);
        }
    }

    public static class DoTweenTransformExt
    {
        public static Sequence DOScaleAround(this Transform target, float endValue, float duration, Vector3 endPos)
        {
            Sequence _sequence = DOTween.Sequence();
            _sequence.Append(target.DOScale(endValue, duration));
            // Join runs the move alongside the scale rather than after it, so both end together at
            // duration.
            _sequence.Join(target.DOLocalMove(endPos, duration));

            return _sequence;
        }
    }

    public static class DoTweenUIExt
    {
        public static Tweener DO_OffsetMax_X(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            // With AxisConstraint.X only offsetMax.x changes and the 0 is ignored, e.g. offsetMax
            // (5, 8) with endValue 20 ends at (20, 8).
            return DOTween.To(() => target.offsetMax, x => target.offsetMax = x, new Vector2(endValue, 0.0f), duration)
                .SetOptions(AxisConstraint.X, snapping).SetTarget(target);
        }

        public static Tweener DO_OffsetMax_Y(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.offsetMax, x => target.offsetMax = x, new Vector2(0.0f, endValue), duration)
                .SetOptions(AxisConstraint.Y, snapping).SetTarget(target);
        }

        public static Tweener DO_OffsetMin_X(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.offsetMin, x => target.offsetMin = x, new Vector2(endValue, 0.0f), duration)
                .SetOptions(AxisConstraint.X, snapping).SetTarget(target);
        }

        public static Tweener DO_OffsetMin_Y(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.offsetMin, x => target.offsetMin = x, new Vector2(0.0f, endValue), duration)
                .SetOptions(AxisConstraint.Y, snapping).SetTarget(target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float startValue, float endValue, float duration, bool snapping = false)
        {
            // For example, anchoredPosition (10, 40) with startValue 0 and endValue 100 jumps to
            // (0, 40), then moves to (100, 40).
            Vector2 _startPos = target.anchoredPosition;
            _startPos.x = startValue;
            target.anchoredPosition = _startPos;

            return DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(endValue, 0.0f), duration)
                .SetOptions(AxisConstraint.X, snapping).SetTarget(target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float startValue, float endValue, float duration, bool snapping = false)
        {
            Vector2 _startPos = target.anchoredPosition;
            _startPos.y = startValue;
            target.anchoredPosition = _startPos;

            return DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0.0f, endValue), duration)
                .SetOptions(AxisConstraint.Y, snapping).SetTarget(target);
        }

    }
}
