// Stand-in for UnityEngine.Physics2D, RaycastHit2D and Collision2D (Unity engine): the queries (Raycast,
// OverlapPoint, OverlapCircle) are real geometric tests against the enabled colliders on active objects. No solver
// runs, so contacts come from the host: its own API SendTriggerEnter/Stay/Exit and SendCollisionEnter/Stay/Exit
// deliver OnTrigger*2D(Collider2D) and OnCollision*2D(Collision2D) to both objects (and to each collider's
// rigidbody object when that is another object), unless the pair or their layers ignore each other.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
        public Transform transform => gameObject?.transform;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        static Physics2D()
        {
            EngineHost.Resetting += () => { ignoredPairs.Clear(); ignoredLayers.Clear(); };
        }

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var best = new RaycastHit2D();
            var dir = direction.normalized;
            float bestDistance = float.PositiveInfinity;
            foreach (var c in Candidates(layerMask, minDepth, maxDepth))
            {
                if (!c.WorldShape().Raycast(origin, dir, distance, out float d, out var n) || d >= bestDistance) continue;
                bestDistance = d;
                best = new RaycastHit2D { collider = c, point = origin + dir * d, normal = n, distance = d, fraction = float.IsInfinity(distance) ? 0f : d / distance };
            }
            return best;
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            OverlapPointAll(point, layerMask, minDepth, maxDepth).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Candidates(layerMask, minDepth, maxDepth).Where(c => c.WorldShape().Contains(point)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            OverlapCircleAll(point, radius, layerMask, minDepth, maxDepth).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Candidates(layerMask, minDepth, maxDepth).Where(c => c.WorldShape().Distance(point) <= radius).ToArray();

        static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                // Here a collider still counts when its Rigidbody2D has simulated set to false. In
                // Unity, such a body's colliders drop out of queries.
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                yield return c;
            }
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) { ignoredPairs.Add((collider1, collider2)); ignoredPairs.Add((collider2, collider1)); }
            else { ignoredPairs.Remove((collider1, collider2)); ignoredPairs.Remove((collider2, collider1)); }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) => ignoredPairs.Contains((collider1, collider2));

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains((layer1, layer2));

        public static void SendTriggerEnter(Collider2D a, Collider2D b) => SendTrigger("OnTriggerEnter2D", a, b, true);
        public static void SendTriggerStay(Collider2D a, Collider2D b) => SendTrigger("OnTriggerStay2D", a, b, true);
        public static void SendTriggerExit(Collider2D a, Collider2D b) => SendTrigger("OnTriggerExit2D", a, b, false);
        public static void SendCollisionEnter(Collider2D a, Collider2D b) => SendCollision("OnCollisionEnter2D", a, b, true);
        public static void SendCollisionStay(Collider2D a, Collider2D b) => SendCollision("OnCollisionStay2D", a, b, true);
        public static void SendCollisionExit(Collider2D a, Collider2D b) => SendCollision("OnCollisionExit2D", a, b, false);

        static bool Interacts(Collider2D a, Collider2D b, bool needEnabled)
        {
            if (a == null || b == null) return false;
            if (needEnabled && (!a.isActiveAndEnabled || !b.isActiveAndEnabled)) return false;
            return !GetIgnoreCollision(a, b) && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        static void SendTrigger(string message, Collider2D a, Collider2D b, bool needEnabled)
        {
            if (!Interacts(a, b, needEnabled)) return;
            Deliver(a, message, b);
            Deliver(b, message, a);
        }

        static void SendCollision(string message, Collider2D a, Collider2D b, bool needEnabled)
        {
            if (!Interacts(a, b, needEnabled)) return;
            Deliver(a, message, new Collision2D { collider = b, otherCollider = a });
            Deliver(b, message, new Collision2D { collider = a, otherCollider = b });
        }

        static void Deliver(Collider2D self, string message, object arg)
        {
            var go = self.gameObject;
            var body = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
