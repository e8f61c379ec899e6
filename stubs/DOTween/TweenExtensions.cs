// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): settings, sequence building, control.
namespace DG.Tweening
{
    /// <summary>
    /// Every setter here writes to the tween even after it has been killed, while DOTween's setters
    /// return the tween unchanged once it is no longer active.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null) t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay < 0f ? 0f : delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.ignoreTimeScale = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPlay = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }

        // Limits a vector tween to one axis; the other axes keep whatever value they have while it runs.
        public static Tweener SetOptions(this Tweener t, AxisConstraint axisConstraint, bool snapping = false)
        {
            if (t == null) return null;
            t.axisConstraint = axisConstraint;
            t.snapping = snapping;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            // This adds even when the sequence has been killed, while DOTween's Append leaves an
            // inactive sequence unchanged.
            s?.AppendTween(t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            s?.PrependTween(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.JoinTween(t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.Add(atPosition < 0f ? 0f : atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s?.AppendIntervalAtEnd(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s?.PrependIntervalAtStart(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s?.AppendCallbackAtEnd(callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s?.AddCallback(atPosition < 0f ? 0f : atPosition, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);

        public static void Complete(this Tween t) => t?.CompleteNow();

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f) =>
            t?.Restart(includeDelay, changeDelayTo);

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null && t.active && t.parent == null) t.Rewind(includeDelay);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null && !t.isComplete && !t.isPlaying)
            {
                t.isPlaying = true;
                t.playPending = true;
            }
            return t;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;

        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;

        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;

        public static float Duration(this Tween t, bool includeLoops = true) =>
            t == null ? 0f : includeLoops ? t.FullDuration : t.duration;

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (includeLoops || t.duration <= 0f) return t.fullPosition;
            return t.isComplete ? t.duration : t.fullPosition % t.duration;
        }
    }
}
