// Stand-in for UnityEngine (Unity engine): Physics queries, raycasts, layer collision and trigger messages. Plain replacement so the game's code runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    /// <summary>
    /// Queries test the colliders of active objects by their shapes (Collider.ClosestPoint). Two convex
    /// shapes touch when alternating projections between them meet.
    /// </summary>
    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static bool queriesHitTriggers = true;

        static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();
        static Dictionary<(int, int), (Collider, Collider)> _touching = new Dictionary<(int, int), (Collider, Collider)>();

        static (int, int) Pair(int a, int b) => a < b ? (a, b) : (b, a);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
                _ignored.Add(Pair(layer1, layer2));
            else
                _ignored.Remove(Pair(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => _ignored.Contains(Pair(layer1, layer2));

        internal static void Reset()
        {
            _ignored.Clear();
            _touching.Clear();
        }

        internal static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Engine.LiveComponents(false).OfType<Collider>()
                .Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        static int Fill<T>(IEnumerable<T> found, T[] results)
        {
            int n = 0;
            foreach (var f in found) {
                if (n == results.Length)
                    break;
                results[n++] = f;
            }
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, queryTriggerInteraction)
                .Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(OverlapSphere(position, radius, layerMask, queryTriggerInteraction), results);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Func<Vector3, Vector3> box = p => Collider.BoxPoint(p, center, halfExtents, orientation);
            return Fill(Colliders(layerMask, queryTriggerInteraction).Where(c => Touch(box, c.ClosestPoint, center)), results);
        }

        internal static bool Touch(Func<Vector3, Vector3> a, Func<Vector3, Vector3> b, Vector3 start)
        {
            var q = a(start);
            // Unity tests contact against the exact shapes, but here contact is found by at most
            // 32 rounds of alternating projection, so shapes whose projections close in more
            // slowly count as apart.
            for (int i = 0; i < 32; i++) {
                var p = b(q);
                q = a(p);
                if ((p - q).sqrMagnitude < 1e-8f)
                    return true;
            }
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Cast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction)
                .OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Fill(Cast(ray, maxDistance, layerMask, queryTriggerInteraction), results);

        // Sphere tracing along the ray with the distance to each collider; a collider holding the origin is not hit.
        static IEnumerable<RaycastHit> Cast(Ray ray, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            foreach (var c in Colliders(mask, q).ToList()) {
                float t = 0f, last = float.PositiveInfinity;
                var normal = Vector3.zero;
                // Unity's Raycast meets the collider's exact surface, but this march stops after
                // 64 steps or as soon as the distance grows, so a ray that just clips a shape may
                // not reach it and can miss.
                for (int i = 0; i < 64 && t <= maxDistance; i++) {
                    var p = ray.GetPoint(t);
                    var d = p - c.ClosestPoint(p);
                    float dist = d.magnitude;
                    if (dist < 1e-4f) {
                        if (i > 0)
                            yield return new RaycastHit { point = p, normal = normal, distance = t, collider = c };
                        break;
                    }
                    if (dist > last)
                        break;
                    last = dist;
                    normal = d / dist;
                    t += dist;
                }
            }
        }

        /// <summary>
        /// Called by Engine once a frame: sends OnTriggerEnter / OnTriggerExit(Collider other) to both objects of
        /// each pair where one collider is a trigger, when they start or stop touching (or one goes away).
        /// </summary>
        internal static void SyncTriggers()
        {
            var all = Colliders(AllLayers, QueryTriggerInteraction.Collide).ToList();
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            // Unity sends trigger messages only when at least one of the two objects has a
            // Rigidbody, but this stub pairs any trigger with any collider it touches.
            foreach (var a in all.Where(c => c.isTrigger))
                foreach (var b in all) {
                    if (b == a || (b.isTrigger && b.GetInstanceID() < a.GetInstanceID()) || b.gameObject == a.gameObject
                        || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !a.bounds.Intersects(b.bounds)
                        || !Touch(a.ClosestPoint, b.ClosestPoint, a.bounds.center))
                        continue;
                    now[Pair(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                }
            var old = _touching;
            _touching = now;
            foreach (var (key, (a, b)) in now)
                if (!old.ContainsKey(key)) {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
            foreach (var (key, (a, b)) in old)
                if (!now.ContainsKey(key)) {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
        }

        static void Send(Collider to, string message, Collider other)
        {
            if (to != null && to.gameObject.activeInHierarchy)
                Engine.SendMessageToAll(to.gameObject, message, other);
        }
    }
}
