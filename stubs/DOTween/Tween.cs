// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): timelines with loops, eases, nesting and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public TweenCallback onPlay, onStart, onUpdate, onStepComplete, onComplete, onKill;
        public object target;
        public object id;
        public float timeScale = 1f;

        [Obsolete("Use IsActive() instead")]
        public bool active { get; internal set; } = true;

        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool autoKill = true, ignoreTimeScale;
        internal Sequence parent;
        internal bool isPlaying = true, isComplete, startupDone, playedOnce, playPending = true;
        internal float elapsedDelay, fullPosition;
        internal int generation;

        internal float FullDuration => duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * loops;

        // Reads the start values the first time the tween is reached.
        protected abstract void Startup();
        // Puts the tween at time pos inside loop number loop.
        internal abstract void ApplyLoop(int loop, float pos, bool callbacks);
        internal virtual void BeginLoop(int loop) { }
        internal virtual void RewindValues() => ApplyLoop(0, 0f, false);
        internal virtual void OnKilled() { }

        // One frame for a root tween: consumes the delay, then moves the playhead.
        internal void Advance(float dt)
        {
            if (!active || !isPlaying) return;
            dt *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(fullPosition + dt, true, true);
        }

        // Moves the playhead to an absolute time (loops included); forward moves fire callbacks.
        internal void Goto(float to, bool ownCallbacks, bool internalCallbacks)
        {
            int gen = ++generation;
            if (!startupDone) { startupDone = true; Startup(); }
            if (ownCallbacks && !playedOnce)
            {
                playedOnce = true;
                onStart?.Invoke();
                if (Aborted(gen)) return;
            }
            if (ownCallbacks && playPending)
            {
                playPending = false;
                onPlay?.Invoke();
                if (Aborted(gen)) return;
            }
            float end = FullDuration;
            if (to > end) to = end;
            if (to < 0f) to = 0f;
            bool wasComplete = isComplete;
            int steps = 0;
            if (duration <= 0f)
            {
                ApplyLoop(0, 0f, internalCallbacks);
                if (Aborted(gen)) return;
                if (!wasComplete) steps = 1;
            }
            else if (to >= fullPosition)
            {
                int fromLoop = (int)Math.Floor(fullPosition / duration), toLoop = (int)Math.Floor(to / duration);
                if (loops > 0 && toLoop > loops) toLoop = loops;
                for (int k = fromLoop; k < toLoop; k++)
                {
                    ApplyLoop(k, duration, internalCallbacks);
                    if (Aborted(gen)) return;
                    steps++;
                    if (loops < 0 || k + 1 < loops) BeginLoop(k + 1);
                }
                if (loops < 0 || toLoop < loops) ApplyLoop(toLoop, to - toLoop * duration, internalCallbacks);
                if (Aborted(gen)) return;
            }
            else
            {
                int toLoop = (int)Math.Floor(to / duration);
                if (loops > 0 && toLoop > loops - 1) toLoop = loops - 1;
                ApplyLoop(toLoop, to - toLoop * duration, false);
            }
            fullPosition = to;
            isComplete = loops > 0 && to >= end;
            if (isComplete) isPlaying = false;
            if (!ownCallbacks) return;
            onUpdate?.Invoke();
            if (Aborted(gen)) return;
            for (int i = 0; i < steps; i++)
            {
                onStepComplete?.Invoke();
                if (Aborted(gen)) return;
            }
            if (isComplete && !wasComplete) onComplete?.Invoke();
        }

        internal bool Aborted(int gen) => gen != generation || !active;

        internal void Rewind(bool includeDelay)
        {
            generation++;
            if (startupDone) RewindValues();
            fullPosition = 0f;
            isComplete = false;
            isPlaying = false;
            if (includeDelay) elapsedDelay = 0f;
        }

        internal void Restart(bool includeDelay, float changeDelayTo)
        {
            if (!active || parent != null) return;
            Rewind(includeDelay);
            if (changeDelayTo >= 0f) { delay = changeDelayTo; elapsedDelay = 0f; }
            isPlaying = true;
            playPending = true;
        }

        internal void CompleteNow()
        {
            if (!active || parent != null || loops < 0) return;
            elapsedDelay = delay;
            Goto(FullDuration, true, false);
            if (active && isComplete && autoKill) KillNow();
        }

        internal void Kill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete) CompleteNow();
            if (active) KillNow();
        }

        internal void KillNow()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            generation++;
            OnKilled();
            onKill?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal AxisConstraint axisConstraint;
        internal bool snapping;

        /// <summary>
        /// New tweeners always start with OutQuad here, while DOTween gives them
        /// DOTween.defaultEaseType, which is OutQuad unless it has been changed.
        /// </summary>
        internal Tweener() { ease = Ease.OutQuad; }

        internal override void ApplyLoop(int loop, float pos, bool callbacks)
        {
            float t = loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - pos : pos;
            float u = duration > 0f ? t / duration : 1f;
            Evaluate(EaseCurves.Evaluate(ease, u));
        }

        // Sets the target to the value at eased progress e (exact start at 0, exact end at 1).
        internal abstract void Evaluate(float e);
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float appendPoint, lastStart, lastT;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return;
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            Insert(new Item { start = at, tween = t });
            Extend(at + t.delay + t.FullDuration);
            lastStart = at;
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            Insert(new Item { start = at, callback = callback });
            Extend(at);
            lastStart = at;
        }

        internal void AppendTween(Tween t)
        {
            float at = appendPoint;
            Add(at, t);
            if (t != null && t.parent == this) appendPoint = at + t.delay + t.FullDuration;
        }

        internal void JoinTween(Tween t) => Add(lastStart, t);

        internal void AppendCallbackAtEnd(TweenCallback callback) => AddCallback(appendPoint, callback);

        // A negative interval moves the append point back (never before 0) so the next item overlaps the last.
        internal void AppendIntervalAtEnd(float interval)
        {
            lastStart = appendPoint;
            appendPoint = Math.Max(0f, appendPoint + interval);
            Extend(appendPoint);
        }

        internal void PrependTween(Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return;
            float shift = t.delay + t.FullDuration;
            Shift(shift);
            t.parent = this;
            items.Insert(0, new Item { start = 0f, tween = t });
            lastStart = 0f;
        }

        internal void PrependIntervalAtStart(float interval) => Shift(Math.Max(0f, interval));

        void Shift(float by)
        {
            foreach (var it in items) it.start += by;
            appendPoint += by;
            duration += by;
        }

        void Insert(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].start > item.start) i--;
            items.Insert(i, item);
        }

        void Extend(float end)
        {
            if (end > duration) duration = end;
            if (end > appendPoint) appendPoint = end;
        }

        protected override void Startup() { }

        internal override void ApplyLoop(int loop, float pos, bool callbacks)
        {
            int gen = generation;
            float t = loopType == LoopType.Yoyo && (loop & 1) == 1 ? duration - pos : pos;
            if (ease != Ease.Linear && duration > 0f) t = EaseCurves.Evaluate(ease, t / duration) * duration;
            bool forward = t >= lastT;
            lastT = t;
            if (forward)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var it = items[i];
                    if (it.start > t) break;
                    if (it.callback != null)
                    {
                        if (it.fired) continue;
                        it.fired = true;
                        if (callbacks) it.callback();
                    }
                    else
                    {
                        var c = it.tween;
                        float local = t - it.start - c.delay;
                        if (!c.active || local < 0f) continue;
                        float end = c.FullDuration;
                        if (local > end) local = end;
                        if (c.isComplete && local >= end) continue;
                        c.Goto(local, callbacks, callbacks);
                    }
                    if (Aborted(gen)) return;
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var it = items[i];
                    if (it.callback != null) { if (it.start > t) it.fired = false; continue; }
                    var c = it.tween;
                    if (!c.active || !c.startupDone) continue;
                    c.Goto(Math.Max(0f, Math.Min(t - it.start - c.delay, c.FullDuration)), false, false);
                }
            }
        }

        internal override void BeginLoop(int loop)
        {
            if (loopType == LoopType.Restart) RewindValues();
        }

        internal override void RewindValues()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var it = items[i];
                it.fired = false;
                if (it.tween != null && it.tween.active) it.tween.Rewind(true);
            }
            lastT = 0f;
        }

        internal override void OnKilled()
        {
            foreach (var it in items.ToArray()) it.tween?.KillNow();
        }
    }
}
