// Stand-in for DOTween's value plugins (DG.Tweening): float/int/Vector2/Vector3/Color tweens and shake/punch paths.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    internal abstract class ValueTweener<T> : Tweener
    {
        protected readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        internal T startValue, endValue;
        internal Func<T, T> endFromStart;

        protected ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        protected override void Startup()
        {
            startValue = getter();
            if (endFromStart != null) endValue = endFromStart(startValue);
        }

        internal override void Evaluate(float e) => setter(Lerp(startValue, endValue, e));

        protected abstract T Lerp(T a, T b, float e);

        protected float L(float a, float b, float e)
        {
            float v = e >= 1f ? b : e <= 0f ? a : a + (b - a) * e;
            return snapping ? (float)Math.Round(v) : v;
        }

        protected bool Driven(AxisConstraint axis) => axisConstraint == AxisConstraint.None || axisConstraint == axis;
    }

    internal sealed class FloatTweener : ValueTweener<float>
    {
        public FloatTweener(DOGetter<float> g, DOSetter<float> s, float end, float d) : base(g, s, end, d) { }
        protected override float Lerp(float a, float b, float e) => L(a, b, e);
    }

    internal sealed class IntTweener : ValueTweener<int>
    {
        public IntTweener(DOGetter<int> g, DOSetter<int> s, int end, float d) : base(g, s, end, d) { }
        protected override int Lerp(int a, int b, float e) => (int)Math.Round(L(a, b, e));
    }

    internal sealed class Vector2Tweener : ValueTweener<Vector2>
    {
        public Vector2Tweener(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d) : base(g, s, end, d) { }

        protected override Vector2 Lerp(Vector2 a, Vector2 b, float e)
        {
            var cur = axisConstraint == AxisConstraint.None ? a : getter();
            return new Vector2(Driven(AxisConstraint.X) ? L(a.x, b.x, e) : cur.x, Driven(AxisConstraint.Y) ? L(a.y, b.y, e) : cur.y);
        }
    }

    internal sealed class Vector3Tweener : ValueTweener<Vector3>
    {
        public Vector3Tweener(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) : base(g, s, end, d) { }

        protected override Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            var cur = axisConstraint == AxisConstraint.None ? a : getter();
            return new Vector3(Driven(AxisConstraint.X) ? L(a.x, b.x, e) : cur.x, Driven(AxisConstraint.Y) ? L(a.y, b.y, e) : cur.y,
                Driven(AxisConstraint.Z) ? L(a.z, b.z, e) : cur.z);
        }
    }

    internal sealed class ColorTweener : ValueTweener<Color>
    {
        readonly bool alphaOnly;

        public ColorTweener(DOGetter<Color> g, DOSetter<Color> s, Color end, float d, bool alphaOnly) : base(g, s, end, d)
        {
            this.alphaOnly = alphaOnly;
        }

        protected override Color Lerp(Color a, Color b, float e)
        {
            if (!alphaOnly) return new Color(L(a.r, b.r, e), L(a.g, b.g, e), L(a.b, b.b, e), L(a.a, b.a, e));
            var c = getter();
            c.a = L(a.a, b.a, e);
            return c;
        }
    }

    // Start value plus an offset along a fixed path of points that begins and ends at zero.
    internal sealed class PathOffsetTweener : ValueTweener<Vector3>
    {
        readonly Vector3[] points;

        PathOffsetTweener(DOGetter<Vector3> g, DOSetter<Vector3> s, float d, Vector3[] points) : base(g, s, Vector3.zero, d)
        {
            this.points = points;
            ease = Ease.Linear;
        }

        protected override Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            if (e <= 0f || e >= 1f) return a;
            float f = e * (points.Length - 1);
            int i = Math.Min((int)f, points.Length - 2);
            float u = f - i;
            var p = points[i] + (points[i + 1] - points[i]) * u;
            var v = a + p;
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        static int Segments(float duration, int vibrato) => Math.Max(2, (int)Math.Round(vibrato * duration));

        // Each shake heads roughly opposite the last one, turned by up to `randomness` degrees; a fixed seed keeps runs repeatable.
        public static PathOffsetTweener Shake(DOGetter<Vector3> g, DOSetter<Vector3> s, float duration, Vector3 strength,
            int vibrato, float randomness, bool fadeOut, bool flat)
        {
            int n = Segments(duration, vibrato);
            // The seed depends only on n and vibrato, so equal settings always give the same path.
            // For example, duration 1 and vibrato 10 give n = 10 and seed 320. DOTween draws its
            // shake directions from UnityEngine.Random, so each of its shakes differs.
            var rnd = new System.Random(n * 31 + vibrato);
            var points = new Vector3[n + 1];
            var dir = RandomDir(rnd, flat);
            float jitter = Math.Max(0f, Math.Min(randomness, 180f)) / 90f;
            for (int i = 1; i < n; i++)
            {
                var next = -dir + RandomDir(rnd, flat) * jitter;
                dir = next.sqrMagnitude > 1e-6f ? next.normalized : -dir;
                float amp = fadeOut ? (float)(n - i) / n : 1f;
                points[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * amp;
            }
            return new PathOffsetTweener(g, s, duration, points);
        }

        // Goes out along the punch, then swings back and forth (scaled by elasticity) with falling amplitude.
        public static PathOffsetTweener Punch(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 punch, float duration,
            int vibrato, float elasticity)
        {
            int n = Segments(duration, vibrato);
            var points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float amp = n > 2 ? (float)(n - i) / (n - 1) : 1f;
                points[i] = punch * (amp * ((i & 1) == 1 ? 1f : -Math.Max(0f, Math.Min(elasticity, 1f))));
            }
            return new PathOffsetTweener(g, s, duration, points);
        }

        static Vector3 RandomDir(System.Random rnd, bool flat)
        {
            double a = rnd.NextDouble() * 2 * Math.PI;
            if (flat) return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0f);
            double z = rnd.NextDouble() * 2 - 1, r = Math.Sqrt(1 - z * z);
            return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z);
        }
    }
}
