// Stand-in for UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D, CapsuleCollider2D and
// EdgeCollider2D (Unity engine): no solver; each collider gives its real shape in world space (through the
// transform's position, rotation and scale) for OverlapPoint, bounds and the Physics2D queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>
        /// These bounds are worked out from the current transform on every read, so they follow a
        /// move at once; in Unity they come from the physics engine's copy of the collider, which
        /// catches up with transform changes only after a transform sync or a simulation step.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                return new Bounds(new Vector3((s.min.x + s.max.x) * 0.5f, (s.min.y + s.max.y) * 0.5f, transform.position.z), new Vector3(s.max.x - s.min.x, s.max.y - s.min.y, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point) => isActiveAndEnabled && WorldShape().Contains(point);

        internal virtual Shape2D WorldShape() => new Shape2D().Done();

        internal Vector2 ToWorld(Vector2 local) => transform.TransformPoint(local + offset);
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D WorldShape()
        {
            var h = size * 0.5f;
            var s = new Shape2D();
            s.polygons.Add(new[] { ToWorld(new Vector2(-h.x, -h.y)), ToWorld(new Vector2(h.x, -h.y)), ToWorld(new Vector2(h.x, h.y)), ToWorld(new Vector2(-h.x, h.y)) });
            return s.Done();
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            var scale = transform.lossyScale;
            var c = ToWorld(Vector2.zero);
            var s = new Shape2D { segA = c, segB = c, radius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)), round = true };
            return s.Done();
        }
    }

    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    public partial class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction { get; set; }

        internal override Shape2D WorldShape()
        {
            var scale = transform.lossyScale;
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float r = (vertical ? size.x : size.y) * 0.5f;
            float half = Mathf.Max(0f, (vertical ? size.y : size.x) * 0.5f - r);
            var axis = vertical ? new Vector2(0f, half) : new Vector2(half, 0f);
            var s = new Shape2D { segA = ToWorld(-axis), segB = ToWorld(axis), radius = r * Mathf.Abs(vertical ? scale.x : scale.y), round = true };
            return s.Done();
        }
    }

    public partial class PolygonCollider2D : Collider2D
    {
        Vector2[][] paths;

        // Unity outlines the sprite when the collider is added; the stand-in takes the sprite's rectangle, or a
        // unit square when there is no sprite.
        Vector2[][] Paths
        {
            get
            {
                if (paths != null) return paths;
                var sr = GetComponent<SpriteRenderer>();
                var b = sr != null && sr.sprite != null ? Renderer.SpriteLocalBounds(sr.sprite) : new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
                return paths = new[] { new Vector2[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) } };
            }
        }

        public Vector2[] points { get => GetPath(0); set => SetPath(0, value); }

        public int pathCount
        {
            get => Paths.Length;
            set
            {
                var p = Paths;
                int old = p.Length;
                Array.Resize(ref p, Math.Max(0, value));
                for (int i = old; i < p.Length; i++) p[i] = new Vector2[0];
                paths = p;
            }
        }

        public Vector2[] GetPath(int index) => (Vector2[])Paths[index].Clone();

        public void SetPath(int index, Vector2[] points)
        {
            if (index >= pathCount) pathCount = index + 1;
            Paths[index] = points != null ? (Vector2[])points.Clone() : new Vector2[0];
        }

        internal override Shape2D WorldShape()
        {
            var s = new Shape2D();
            foreach (var path in Paths)
            {
                var w = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) w[i] = ToWorld(path[i]);
                if (w.Length > 0) s.polygons.Add(w);
            }
            return s.Done();
        }
    }

    public partial class EdgeCollider2D : Collider2D
    {
        Vector2[] pointsValue = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public float edgeRadius { get; set; }
        public Vector2[] points { get => (Vector2[])pointsValue.Clone(); set => pointsValue = value != null && value.Length >= 2 ? (Vector2[])value.Clone() : pointsValue; }

        internal override Shape2D WorldShape()
        {
            var scale = transform.lossyScale;
            var w = new Vector2[pointsValue.Length];
            for (int i = 0; i < w.Length; i++) w[i] = ToWorld(pointsValue[i]);
            var s = new Shape2D { polyline = w, radius = edgeRadius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) };
            return s.Done();
        }
    }

    // A collider's shape in world space: closed polygons, a round shape (circle when segA == segB, else a capsule
    // around the segment), or an open polyline with a radius.
    internal sealed class Shape2D
    {
        public readonly List<Vector2[]> polygons = new List<Vector2[]>();
        public Vector2[] polyline;
        public Vector2 segA, segB;
        public float radius;
        public bool round;
        public Vector2 min, max;

        public Shape2D Done()
        {
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (var poly in polygons) foreach (var p in poly) Grow(p, 0f);
            if (round) { Grow(segA, radius); Grow(segB, radius); }
            if (polyline != null) foreach (var p in polyline) Grow(p, radius);
            if (min.x > max.x) min = max = Vector2.zero;
            return this;
        }

        void Grow(Vector2 p, float r)
        {
            min = new Vector2(Mathf.Min(min.x, p.x - r), Mathf.Min(min.y, p.y - r));
            max = new Vector2(Mathf.Max(max.x, p.x + r), Mathf.Max(max.y, p.y + r));
        }

        public bool Contains(Vector2 p)
        {
            foreach (var poly in polygons) if (PolygonContains(poly, p)) return true;
            if (round && DistanceToSegment(p, segA, segB) <= radius) return true;
            if (polyline != null && PolylineDistance(p) <= radius) return true;
            return false;
        }

        // Distance from p to the shape (0 inside).
        public float Distance(Vector2 p)
        {
            if (Contains(p)) return 0f;
            float d = float.PositiveInfinity;
            foreach (var poly in polygons)
                for (int i = 0; i < poly.Length; i++) d = Mathf.Min(d, DistanceToSegment(p, poly[i], poly[(i + 1) % poly.Length]));
            if (round) d = Mathf.Min(d, DistanceToSegment(p, segA, segB) - radius);
            if (polyline != null) d = Mathf.Min(d, PolylineDistance(p) - radius);
            return Mathf.Max(0f, d);
        }

        // The first point where the ray origin + dir * t (dir normalized, 0 <= t <= maxDistance) meets the shape.
        public bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float hitDistance, out Vector2 normal)
        {
            hitDistance = float.PositiveInfinity;
            normal = Vector2.zero;
            if (Contains(origin)) { hitDistance = 0f; normal = -dir; return true; }
            foreach (var poly in polygons)
                for (int i = 0; i < poly.Length; i++) RaySegment(origin, dir, poly[i], poly[(i + 1) % poly.Length], ref hitDistance, ref normal);
            if (polyline != null)
                for (int i = 0; i + 1 < polyline.Length; i++) RaySegment(origin, dir, polyline[i], polyline[i + 1], ref hitDistance, ref normal);
            if (round)
            {
                RayCircle(origin, dir, segA, radius, ref hitDistance, ref normal);
                if (segA != segB)
                {
                    RayCircle(origin, dir, segB, radius, ref hitDistance, ref normal);
                    var side = segB - segA;
                    var n = new Vector2(-side.y, side.x).normalized * radius;
                    RaySegment(origin, dir, segA + n, segB + n, ref hitDistance, ref normal);
                    RaySegment(origin, dir, segA - n, segB - n, ref hitDistance, ref normal);
                }
            }
            return hitDistance <= maxDistance;
        }

        float PolylineDistance(Vector2 p)
        {
            float d = float.PositiveInfinity;
            for (int i = 0; i + 1 < polyline.Length; i++) d = Mathf.Min(d, DistanceToSegment(p, polyline[i], polyline[i + 1]));
            return d;
        }

        static bool PolygonContains(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                var a = poly[i];
                var b = poly[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        internal static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float len2 = Vector2.Dot(ab, ab);
            float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2) : 0f;
            return Vector2.Distance(p, a + ab * t);
        }

        static void RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, ref float best, ref Vector2 normal)
        {
            var e = b - a;
            float denom = d.x * e.y - d.y * e.x;
            if (Mathf.Abs(denom) < 1e-9f) return;
            var ao = a - o;
            float t = (ao.x * e.y - ao.y * e.x) / denom;
            float u = (ao.x * d.y - ao.y * d.x) / denom;
            if (t < 0f || u < 0f || u > 1f || t >= best) return;
            best = t;
            var n = new Vector2(-e.y, e.x).normalized;
            normal = Vector2.Dot(n, d) > 0f ? -n : n;
        }

        static void RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, ref float best, ref Vector2 normal)
        {
            var m = o - c;
            float b = Vector2.Dot(m, d);
            float disc = b * b - (Vector2.Dot(m, m) - r * r);
            if (disc < 0f) return;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t >= best) return;
            best = t;
            normal = (o + d * t - c).normalized;
        }
    }
}
