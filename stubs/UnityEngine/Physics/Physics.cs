// Stand-in for Unity's engine: Physics. Queries sweep a point, sphere or box through the colliders (a cast that
// starts inside a collider does not hit it); each fixed step moves the rigidbodies axis by axis against the solid
// colliders of the layers they collide with, so that they slide along them, and sends OnCollisionEnter when two
// colliders begin to touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public static class Physics
    {
        // Contact tolerance: shapes closer than this touch, and may slide along each other.
        const float Skin = 1e-3f;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly bool[,] ignored_ = new bool[32, 32];
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static int step;
        static HashSet<long> touching_ = new HashSet<long>();

        static Physics()
        {
            EngineLoop.physicsStep += Simulate;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored_[layer1, layer2] = ignored_[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored_[layer1, layer2];
        }

        // ---- queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(new Shape(origin, Vector3.zero, true), direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(new Shape(origin, Vector3.one * radius, true), direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        }

        /// <summary>
        /// The orientation is reduced to the quarter turn about y nearest to it, while Unity casts
        /// the box at its exact orientation.
        /// </summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Nearest(Shape.Box(center, halfExtents, orientation), direction, maxDistance, layerMask, queryTriggerInteraction, out hit);
        }

        // The hits are not sorted, as in Unity.
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Colliders that the box already overlaps where it starts are left out here, while
            // Unity's BoxCastNonAlloc returns them with a distance of zero.
            var hits = Cast(Shape.Box(center, halfExtents, orientation), direction, maxDistance, layerMask, queryTriggerInteraction);
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(new Shape(position, Vector3.one * radius, true), results, layerMask, queryTriggerInteraction);
        }

        // The capsule is taken as its bounding box.
        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var d = point1 - point0;
            var half = new Vector3(Mathf.Abs(d.x), Mathf.Abs(d.y), Mathf.Abs(d.z)) * 0.5f + Vector3.one * radius;
            return Overlap(new Shape((point0 + point1) * 0.5f, half, false), results, layerMask, queryTriggerInteraction);
        }

        // Whether a query may find c; whether c is live is asked last, of those it would find, as it costs most.
        static bool Candidate(Collider c, int layerMask, QueryTriggerInteraction query)
        {
            // UseGlobal counts as Collide here. Unity follows Physics.queriesHitTriggers instead,
            // so the two agree only while that setting keeps its default of true.
            return (layerMask & 1 << c.gameObject_.layer) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore) && !c.isDestroyed;
        }

        static List<RaycastHit> Cast(Shape shape, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            var d = direction.normalized;
            if (d.sqrMagnitude == 0f)
                return hits;
            // An endless cast is looked at as a long one.
            var reach = Swept(shape, d * Mathf.Min(maxDistance, 1e6f));
            foreach (var c in colliders)
            {
                if (!Candidate(c, layerMask, query) || Apart(c.WorldShape(), reach))
                    continue;
                // Unless both shapes are spheres, the cast is tested against a box of their summed
                // half extents. Near edges and corners it can therefore hit where Unity's exact
                // sweep would pass by.
                var m = c.WorldShape().Grow(shape);
                float t;
                Vector3 normal;
                if (Depth(m, shape.center) <= Skin && Enter(m, shape.center, d, out t, out normal) && t <= maxDistance && c.IsLive)
                    hits.Add(new RaycastHit { point = shape.center + d * t - Vector3.Scale(normal, shape.half), normal = normal, distance = t, collider = c });
            }
            return hits;
        }

        static bool Nearest(Shape shape, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            foreach (var hit in Cast(shape, direction, maxDistance, layerMask, query))
                if (hitInfo.collider == null || hit.distance < hitInfo.distance)
                    hitInfo = hit;
            return hitInfo.collider != null;
        }

        static int Overlap(Shape shape, Collider[] results, int layerMask, QueryTriggerInteraction query)
        {
            int count = 0;
            foreach (var c in colliders)
            {
                if (count == results.Length)
                    break;
                if (!Candidate(c, layerMask, query) || Apart(c.WorldShape(), shape))
                    continue;
                var other = c.WorldShape();
                if ((shape.sphere == other.sphere ? Depth(other.Grow(shape), shape.center) >= 0f : SphereTouchesBox(shape.sphere ? shape : other, shape.sphere ? other : shape)) && c.IsLive)
                    results[count++] = c;
            }
            return count;
        }

        // The box that shape sweeps through when it moves by delta, with room for contacts.
        static Shape Swept(Shape shape, Vector3 delta)
        {
            var half = shape.half + new Vector3(Mathf.Abs(delta.x), Mathf.Abs(delta.y), Mathf.Abs(delta.z)) * 0.5f;
            return new Shape(shape.center + delta * 0.5f, half + Vector3.one * Skin, false);
        }

        // Whether the boxes around a and b lie apart: a cheap test before the exact ones.
        static bool Apart(Shape a, Shape b)
        {
            return Mathf.Abs(a.center.x - b.center.x) > a.half.x + b.half.x || Mathf.Abs(a.center.y - b.center.y) > a.half.y + b.half.y
                || Mathf.Abs(a.center.z - b.center.z) > a.half.z + b.half.z;
        }

        static bool SphereTouchesBox(Shape sphere, Shape box)
        {
            return new Bounds(box.center, box.half * 2f).SqrDistance(sphere.center) <= sphere.half.x * sphere.half.x;
        }

        // How deep p lies inside m, along m's shallowest axis for a box (axis -1 for a sphere); negative outside.
        static float Depth(Shape m, Vector3 p, out int axis)
        {
            axis = -1;
            if (m.sphere)
                return m.half.x - (p - m.center).magnitude;
            float depth = float.MaxValue;
            for (int i = 0; i < 3; ++i)
            {
                float d = m.half[i] - Mathf.Abs(p[i] - m.center[i]);
                if (d < depth)
                {
                    depth = d;
                    axis = i;
                }
            }
            return depth;
        }

        static float Depth(Shape m, Vector3 p)
        {
            int axis;
            return Depth(m, p, out axis);
        }

        // Where a ray from p, which is not inside m, along the unit direction d enters m; a ray touching m
        // only along its face does not enter it.
        static bool Enter(Shape m, Vector3 p, Vector3 d, out float t, out Vector3 normal)
        {
            var o = p - m.center;
            t = 0f;
            normal = Vector3.zero;
            if (m.sphere)
            {
                float b = Vector3.Dot(o, d), disc = b * b - o.sqrMagnitude + m.half.x * m.half.x;
                if (b >= 0f || disc < 0f)
                    return false;
                t = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
                normal = (o + d * t).normalized;
                return true;
            }
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; ++i)
            {
                if (Mathf.Abs(d[i]) < 1e-6f)
                {
                    if (Mathf.Abs(o[i]) >= m.half[i] - Skin)
                        return false;
                    continue;
                }
                float sign = Mathf.Sign(d[i]), near = (-sign * m.half[i] - o[i]) / d[i];
                if (near > enter)
                {
                    enter = near;
                    normal = Vector3.zero;
                    normal[i] = -sign;
                }
                exit = Mathf.Min(exit, (sign * m.half[i] - o[i]) / d[i]);
            }
            t = Mathf.Max(0f, enter);
            return enter > float.NegativeInfinity && enter <= exit && exit > Skin;
        }

        // ---- simulation ----

        static void Simulate()
        {
            ++step;
            colliders.RemoveAll(c => c.isDestroyed);
            bodies.RemoveAll(b => b.isDestroyed);
            var live = bodies.FindAll(b => b.gameObject_.activeInHierarchy);
            foreach (var body in live)
                body.ApplyMoves();
            var solids = colliders.FindAll(c => !c.isTrigger && c.IsLive);
            var touching = new HashSet<long>();
            var begun = new List<KeyValuePair<Collider, Collider>>();
            foreach (var body in live)
            {
                if (body.isKinematic)
                    continue;
                if (body.useGravity)
                    body.velocity += gravity * Time.fixedDeltaTime;
                var w = body.angularVelocity;
                if (w != Vector3.zero)
                    body.rotation = Quaternion.AngleAxis(w.magnitude * Time.fixedDeltaTime * Mathf.Rad2Deg, w) * body.rotation;
                foreach (var pair in Move(body, solids))
                {
                    var a = pair.Key.instanceId;
                    var b = pair.Value.instanceId;
                    var key = a < b ? (long)a << 32 | (uint)b : (long)b << 32 | (uint)a;
                    if (touching.Add(key) && !touching_.Contains(key))
                        begun.Add(pair);
                }
            }
            touching_ = touching;
            // Only OnCollisionEnter is sent by this step, while Unity also sends OnCollisionStay,
            // OnCollisionExit and the trigger messages.
            foreach (var pair in begun)
            {
                SendCollisionEnter(pair.Key, pair.Value);
                SendCollisionEnter(pair.Value, pair.Key);
            }
        }

        // Moves body by its velocity, axis by axis, as far as the solid colliders let it, stopping its velocity
        // along an axis where it is blocked; returns the pairs of its colliders and others that then touch.
        static List<KeyValuePair<Collider, Collider>> Move(Rigidbody body, List<Collider> solids)
        {
            var own = Array.FindAll(body.GetComponentsInChildren<Collider>(), c => !c.isTrigger && c.IsLive && c.Body() == body);
            var delta = body.velocity * Time.fixedDeltaTime;
            var pairs = new List<KeyValuePair<Collider, Collider>>();
            foreach (var self in own)
            {
                var swept = Swept(self.WorldShape(), delta);
                // Colliders of other rigidbodies block this body like fixed walls and are never
                // pushed, unlike Unity, where colliding rigidbodies push each other.
                foreach (var other in solids)
                    if (!Apart(other.WorldShape(), swept) && other.Body() != body && !ignored_[self.gameObject_.layer, other.gameObject_.layer])
                        pairs.Add(new KeyValuePair<Collider, Collider>(self, other));
            }
            // Moving along x, then y, then z lets the body slide along a surface. Unity moves it
            // along the whole velocity at once, so near corners the two paths can differ.
            for (int i = 0; i < 3; ++i)
            {
                if (delta[i] == 0f)
                    continue;
                var direction = Vector3.zero;
                direction[i] = Mathf.Sign(delta[i]);
                float allowed = Mathf.Abs(delta[i]);
                foreach (var pair in pairs)
                {
                    var p = pair.Key.WorldShape().center;
                    var m = pair.Value.WorldShape().Grow(pair.Key.WorldShape());
                    int axis;
                    float t;
                    Vector3 normal;
                    // Overlapping already: it may not go deeper along the axis it would leave by.
                    if (Depth(m, p, out axis) > Skin)
                    {
                        // Overlaps are never pushed apart here, while Unity's solver moves
                        // overlapping bodies out of each other.
                        if ((m.sphere || axis == i) && (m.center[i] - p[i]) * direction[i] > 0f)
                            allowed = 0f;
                    }
                    else if (Enter(m, p, direction, out t, out normal))
                        allowed = Mathf.Min(allowed, t);
                }
                body.position += direction * allowed;
                // Only the blocked axis loses its speed, with no bounce or friction. Unity's
                // default physics material, by contrast, slows sliding by friction.
                if (allowed < Mathf.Abs(delta[i]))
                {
                    var v = body.velocity;
                    v[i] = 0f;
                    body.velocity = v;
                }
            }
            return pairs.FindAll(pair => Depth(pair.Value.WorldShape().Grow(pair.Key.WorldShape()), pair.Key.WorldShape().center) > -Skin);
        }

        // To the colliders' objects and to their rigidbodies' objects.
        static void SendCollisionEnter(Collider self, Collider other)
        {
            var collision = new Collision(other);
            self.gameObject_.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject_ != self.gameObject_)
                body.gameObject_.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
        }
    }
}
