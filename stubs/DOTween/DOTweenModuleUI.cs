// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): CanvasGroup, Graphic/Image and RectTransform shortcuts.
// The 3-float DOFade/DOAnchorPosX/Y overloads are the project's own, in src/DG/Tweening/DoTweenExt.cs.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration).SetTarget(target);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration)
                .SetOptions(AxisConstraint.None, snapping).SetTarget(target);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(endValue, 0f), duration)
                .SetOptions(AxisConstraint.X, snapping).SetTarget(target);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0f, endValue), duration)
                .SetOptions(AxisConstraint.Y, snapping).SetTarget(target);

        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchorMin, x => target.anchorMin = x, endValue, duration)
                .SetOptions(AxisConstraint.None, snapping).SetTarget(target);

        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchorMax, x => target.anchorMax = x, endValue, duration)
                .SetOptions(AxisConstraint.None, snapping).SetTarget(target);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration)
                .SetOptions(AxisConstraint.None, snapping).SetTarget(target);

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var t = PathOffsetTweener.Shake(() => target.anchoredPosition, x => target.anchoredPosition = x, duration,
                new Vector3(strength, strength, 0f), vibrato, randomness, fadeOut, true);
            t.snapping = snapping;
            return TweenManager.Register(t).SetTarget(target);
        }
    }
}
