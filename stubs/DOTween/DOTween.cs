// Stand-in for DOTween's static DOTween class and tween manager (DG.Tweening): live root tweens advance on EngineHost.FrameUpdate.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Register(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            TweenManager.Register(new FloatTweener(getter, setter, endValue, duration));

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            TweenManager.Register(new IntTweener(getter, setter, endValue, duration));

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            TweenManager.Register(new Vector2Tweener(getter, setter, endValue, duration));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            TweenManager.Register(new Vector3Tweener(getter, setter, endValue, duration));

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            TweenManager.Register(new ColorTweener(getter, setter, endValue, duration, false));

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            TweenManager.Register(new ColorTweener(getter, setter, new Color(0f, 0f, 0f, endValue), duration, true));

        // Kills the root tweens whose target or id is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false) => Each(targetOrId, t => t.Kill(complete));

        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));

        public static int Complete(object targetOrId) => Each(targetOrId, t => t.CompleteNow());

        /// <summary>
        /// Only a playing, unfinished root tween counts here, while DOTween's IsTweening by default
        /// also counts an active paused tween unless alsoCheckIfIsPlaying is passed as true.
        /// </summary>
        public static bool IsTweening(object targetOrId) =>
            TweenManager.Roots().Any(t => Matches(t, targetOrId) && t.isPlaying && !t.isComplete);

        static int Each(object targetOrId, Action<Tween> action)
        {
            var list = TweenManager.Roots().Where(t => targetOrId == null || Matches(t, targetOrId)).ToList();
            foreach (var t in list) action(t);
            return list.Count;
        }

        static bool Matches(Tween t, object targetOrId) =>
            ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId));
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static T Register<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.FrameUpdate += Update;
                EngineHost.Resetting += () => tweens.Clear();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static List<Tween> Roots() => tweens.Where(t => t.active && t.parent == null).ToList();

        // A tween whose Unity target was destroyed is killed, as DOTween's safe mode does; an exception kills only its tween.
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                try
                {
                    if (t.target is UnityEngine.Object uo && uo == null) { t.KillNow(); continue; }
                    t.Advance(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
                    if (t.active && t.isComplete && t.autoKill) t.KillNow();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.KillNow();
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }
    }
}
