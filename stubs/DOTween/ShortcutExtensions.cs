// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): Transform and Camera shortcuts and Component.DOKill.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Snap(DOTween.To(() => target.position, x => target.position = x, endValue, duration), snapping, target);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration)
                .SetOptions(AxisConstraint.X, snapping).SetTarget(target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Snap(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), snapping, target);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration)
                .SetOptions(AxisConstraint.Y, snapping).SetTarget(target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(endValue, 0f, 0f), duration)
                .SetOptions(AxisConstraint.X).SetTarget(target);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(0f, endValue, 0f), duration)
                .SetOptions(AxisConstraint.Y).SetTarget(target);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, mode);

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var t = PathOffsetTweener.Shake(() => target.localPosition, x => target.localPosition = x, duration,
                Vector3.one * strength, vibrato, randomness, fadeOut, true);
            t.snapping = snapping;
            return Register(t, target);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            Register(PathOffsetTweener.Shake(() => target.localEulerAngles, x => target.localEulerAngles = x, duration,
                Vector3.one * strength, vibrato, randomness, fadeOut, false), target);

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true) =>
            Register(PathOffsetTweener.Shake(() => target.localScale, x => target.localScale = x, duration,
                Vector3.one * strength, vibrato, randomness, fadeOut, false), target);

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Register(PathOffsetTweener.Punch(() => target.localEulerAngles, x => target.localEulerAngles = x, punch, duration,
                vibrato, elasticity), target);

        public static Tweener DOShakeRotation(this Camera target, float duration, float strength = 90f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
        {
            var tr = target.transform;
            return Register(PathOffsetTweener.Shake(() => tr.localEulerAngles, x => tr.localEulerAngles = x, duration,
                Vector3.one * strength, vibrato, randomness, fadeOut, false), target);
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // Fast turns the shortest way to the end angles; FastBeyond360 turns the full difference, e.g. 780 degrees.
        static Tweener Rotate(Transform target, Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue,
            float duration, RotateMode mode)
        {
            var t = new Vector3Tweener(getter, setter, endValue, duration);
            if (mode == RotateMode.Fast)
                t.endFromStart = s => new Vector3(s.x + Shortest(endValue.x - s.x), s.y + Shortest(endValue.y - s.y), s.z + Shortest(endValue.z - s.z));
            return Register(t, target);
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }

        static Tweener Snap(Tweener t, bool snapping, object target) => t.SetOptions(AxisConstraint.None, snapping).SetTarget(target);

        static Tweener Register(Tweener t, object target) => TweenManager.Register(t).SetTarget(target);
    }
}
