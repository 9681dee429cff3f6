// Stand-in for UnityEngine.Physics: a plain fixed-step simulation. Simulate integrates the non-kinematic
// Rigidbodies (gravity, drag, ConstantForce, constraints, the forces added since the last step), moves
// them in substeps short enough that a fast ball cannot pass through a thin wall, pushes overlapping
// solid colliders apart with a full bounce (below Unity's bounce threshold of 2 the approach is only
// stopped), and then sends OnTriggerEnter/OnTriggerExit and OnCollisionEnter as Unity does.
// Shapes: spheres are exact; boxes are rotated boxes against spheres, and box-against-box uses
// their world-aligned bounds. Queries: OverlapSphere, OverlapBox, SphereCast.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        private const float MaxMovePerSubstep = 0.1f;
        private const int MaxSubsteps = 50;
        private const float ContactSkin = 0.01f;
        private const float BounceThreshold = 2f;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // Pairs touching after the last step, and whether they were a trigger pair.
        private static Dictionary<Pair, bool> s_Touching = new Dictionary<Pair, bool>();

        #region Simulation

        // A fresh game (EngineLoop.Reset) starts with nothing touching.
        internal static void Reset()
        {
            s_Touching.Clear();
        }

        public static void Simulate(float step)
        {
            var movers = new Dictionary<Rigidbody, List<Entry>>(ReferenceEqualityComparer.Instance);
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic)
                {
                    continue;
                }
                // A body with any Joint component is left out of integration and movement here and
                // is only passed to Hold. In Unity the body is still simulated and the joint
                // constrains it.
                if (body.GetComponent<Joint>() != null)
                {
                    body.Hold();
                    continue;
                }
                body.IntegrateVelocity(step, gravity);
                Vector3 spin = body.angularVelocity * step;
                float angle = spin.magnitude;
                if (angle > 1e-6f)
                {
                    body.transform.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, spin / angle) * body.transform.rotation;
                }
                movers[body] = new List<Entry>();
            }

            var entries = new List<Entry>();
            // Pairs here take no account of layers, while Unity also drops pairs whose layers the
            // layer collision matrix excludes.
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                Shape shape = collider.enabled ? collider.WorldShape() : null;
                if (shape == null)
                {
                    continue;
                }
                var e = new Entry { Collider = collider, Shape = shape, Go = collider.gameObject, Body = collider.attachedRigidbody, Trigger = collider.isTrigger, Index = entries.Count };
                e.Dynamic = e.Body != null && !e.Body.isKinematic;
                e.Movable = e.Body != null && movers.ContainsKey(e.Body);
                if (e.Movable)
                {
                    movers[e.Body].Add(e);
                }
                entries.Add(e);
            }
            List<Entry> withBody = entries.FindAll(e => e.Body != null);
            List<Entry> moving = entries.FindAll(e => e.Movable);

            float maxSpeed = 0f;
            foreach (Rigidbody body in movers.Keys)
            {
                maxSpeed = Math.Max(maxSpeed, body.velocity.magnitude);
            }
            int substeps = Math.Clamp((int)Math.Ceiling(maxSpeed * step / MaxMovePerSubstep), 1, MaxSubsteps);
            float h = step / substeps;

            var now = new Dictionary<Pair, Touch>();
            for (int k = 0; k < substeps; k++)
            {
                foreach (KeyValuePair<Rigidbody, List<Entry>> mover in movers)
                {
                    MoveBody(mover.Key, mover.Value, mover.Key.velocity * h);
                }
                // Pairs without a moving body do not change between substeps: test them once, at the end.
                bool last = k == substeps - 1;
                foreach (Entry a in last ? withBody : moving)
                {
                    foreach (Entry b in entries)
                    {
                        if ((last ? b.Body != null : b.Movable) && b.Index <= a.Index)
                        {
                            continue;
                        }
                        bool trigger = a.Trigger || b.Trigger;
                        if (!trigger && !a.Dynamic && !b.Dynamic)
                        {
                            continue;
                        }
                        if (!Near(a.Shape, b.Shape, ContactSkin) || ReferenceEquals(a.Go, b.Go) || ReferenceEquals(a.Body, b.Body))
                        {
                            continue;
                        }
                        Contact c = Test(a.Shape, b.Shape);
                        if (c.Depth <= (trigger ? 0f : -ContactSkin))
                        {
                            continue;
                        }
                        var pair = new Pair(a.Collider, b.Collider);
                        if (!now.ContainsKey(pair))
                        {
                            now[pair] = new Touch { A = a, B = b, Trigger = trigger, Point = c.Point, Normal = c.Normal };
                        }
                        if (!trigger)
                        {
                            Resolve(a, b, c, movers);
                        }
                    }
                }
            }

            Dictionary<Pair, bool> before = s_Touching;
            s_Touching = new Dictionary<Pair, bool>();
            var entered = new List<Touch>();
            foreach (KeyValuePair<Pair, Touch> touch in now)
            {
                s_Touching[touch.Key] = touch.Value.Trigger;
                if (!before.TryGetValue(touch.Key, out bool wasTrigger) || wasTrigger != touch.Value.Trigger)
                {
                    entered.Add(touch.Value);
                }
            }
            var exited = new List<Pair>();
            foreach (KeyValuePair<Pair, bool> old in before)
            {
                // As in Unity, a collider that was disabled, deactivated or destroyed sends no exit.
                if (old.Value && !now.ContainsKey(old.Key) && Alive(old.Key.A) && Alive(old.Key.B))
                {
                    exited.Add(old.Key);
                }
            }

            // Only OnTriggerEnter, OnTriggerExit and OnCollisionEnter are sent. Unity also sends
            // OnTriggerStay, OnCollisionStay and OnCollisionExit, so a solid pair that separates
            // sends nothing here.
            foreach (Touch t in entered)
            {
                if (t.Trigger)
                {
                    SendTrigger(t.A, "OnTriggerEnter", t.B.Collider);
                    SendTrigger(t.B, "OnTriggerEnter", t.A.Collider);
                }
                else
                {
                    Send(t.A.Receiver, "OnCollisionEnter", MakeCollision(t.B, t.Point, t.Normal));
                    Send(t.B.Receiver, "OnCollisionEnter", MakeCollision(t.A, t.Point, t.Normal * -1f));
                }
            }
            foreach (Pair p in exited)
            {
                SendTrigger(p.A, "OnTriggerExit", p.B);
                SendTrigger(p.B, "OnTriggerExit", p.A);
            }
        }

        private static void MoveBody(Rigidbody body, List<Entry> colliders, Vector3 delta)
        {
            if (delta.x == 0f && delta.y == 0f && delta.z == 0f)
            {
                return;
            }
            body.transform.position = body.transform.position + delta;
            foreach (Entry e in colliders)
            {
                e.Shape.Translate(delta);
            }
        }

        // Pushes the movable side(s) out along the normal and bounces the approach (by inverse mass).
        private static void Resolve(Entry a, Entry b, Contact c, Dictionary<Rigidbody, List<Entry>> movers)
        {
            float invA = a.Movable ? 1f / Math.Max(a.Body.mass, 1e-4f) : 0f;
            float invB = b.Movable ? 1f / Math.Max(b.Body.mass, 1e-4f) : 0f;
            float sum = invA + invB;
            if (sum <= 0f)
            {
                return;
            }
            if (c.Depth > 0f)
            {
                if (a.Movable)
                {
                    MoveBody(a.Body, movers[a.Body], Freeze(c.Normal * (c.Depth * invA / sum), a.Body.constraints));
                }
                if (b.Movable)
                {
                    MoveBody(b.Body, movers[b.Body], Freeze(c.Normal * (-c.Depth * invB / sum), b.Body.constraints));
                }
            }
            // Only linear velocity changes at a contact, while Unity also turns the impulse into
            // angular velocity about the contact point.
            Vector3 va = a.Movable ? a.Body.velocity : Vector3.zero;
            Vector3 vb = b.Movable ? b.Body.velocity : Vector3.zero;
            float approach = Vector3.Dot(va - vb, c.Normal);
            if (approach >= 0f)
            {
                return;
            }
            // The bounce ignores physic materials. An approach of -3 along the normal with one
            // movable body gives impulse 6 times its mass and leaves at +3. Unity's default
            // material has zero bounciness and applies friction, which this code never does.
            float bounce = -approach >= BounceThreshold ? 1f : 0f;
            float impulse = -(1f + bounce) * approach / sum;
            if (a.Movable)
            {
                a.Body.velocity = va + c.Normal * (impulse * invA);
            }
            if (b.Movable)
            {
                b.Body.velocity = vb - c.Normal * (impulse * invB);
            }
        }

        private static Collision MakeCollision(Entry other, Vector3 point, Vector3 normal)
        {
            return new Collision
            {
                collider = other.Collider,
                gameObject = other.Receiver,
                contacts = new ContactPoint[] { new ContactPoint { point = point, normal = normal } }
            };
        }

        // Unity sends trigger messages to the collider's object and to its Rigidbody's object.
        private static void SendTrigger(Entry e, string message, Collider other)
        {
            Send(e.Go, message, other);
            if (e.Body != null && !ReferenceEquals(e.Body.gameObject, e.Go))
            {
                Send(e.Body.gameObject, message, other);
            }
        }

        private static void SendTrigger(Collider c, string message, Collider other)
        {
            SendTrigger(new Entry { Go = c.gameObject, Body = c.attachedRigidbody }, message, other);
        }

        private static void Send(GameObject go, string message, object arg)
        {
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool Alive(Collider c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        private class Entry
        {
            public Collider Collider;
            public Shape Shape;
            public GameObject Go;
            public Rigidbody Body;
            public bool Trigger;
            public bool Dynamic;
            public bool Movable;
            public int Index;

            // Unity sends collision messages to the Rigidbody's object, else to the collider's.
            public GameObject Receiver { get { return Body != null ? Body.gameObject : Go; } }
        }

        private struct Touch
        {
            public Entry A;
            public Entry B;
            public bool Trigger;
            public Vector3 Point;
            public Vector3 Normal;
        }

        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider A;
            public readonly Collider B;

            public Pair(Collider a, Collider b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }

        #endregion

        #region Queries

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Overlap(Shape.Segment(position, position, radius), layerMask);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            return Overlap(Shape.Box(center, orientation, halfExtents), layerMask);
        }

        // Sweeps a sphere; colliders it already overlaps at the origin are not hit (as in Unity).
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float length = direction.magnitude;
            if (length < 1e-6f || maxDistance <= 0f)
            {
                return false;
            }
            Vector3 dir = direction / length;
            Shape sweep = Shape.Segment(origin, origin + dir * maxDistance, radius);
            var targets = new List<KeyValuePair<Collider, Shape>>();
            foreach (KeyValuePair<Collider, Shape> target in Candidates(layerMask))
            {
                if (Near(sweep, target.Value, 0f) && Test(Shape.Segment(origin, origin, radius), target.Value).Depth <= 0f)
                {
                    targets.Add(target);
                }
            }
            if (targets.Count == 0)
            {
                return false;
            }
            // The sweep is sampled rather than solved: it takes steps of half the radius (at least
            // a thousandth of maxDistance), then halves the first overlapping step 12 times. With
            // radius 0.5 and maxDistance 10 the step is 0.25, so the distance is found to about
            // 0.25/4096, where Unity computes the sweep directly.
            float stepLength = Math.Max(radius * 0.5f, maxDistance / 1000f);
            float previous = 0f;
            for (float t = Math.Min(stepLength, maxDistance); ; t = Math.Min(t + stepLength, maxDistance))
            {
                if (Deepest(origin + dir * t, radius, targets, out _, out _) != null)
                {
                    float lo = previous;
                    float hi = t;
                    for (int i = 0; i < 12; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (Deepest(origin + dir * mid, radius, targets, out _, out _) != null)
                        {
                            hi = mid;
                        }
                        else
                        {
                            lo = mid;
                        }
                    }
                    hitInfo.collider = Deepest(origin + dir * hi, radius, targets, out hitInfo.point, out hitInfo.normal);
                    hitInfo.distance = hi;
                    return true;
                }
                if (t >= maxDistance)
                {
                    return false;
                }
                previous = t;
            }
        }

        private static Collider Deepest(Vector3 center, float radius, List<KeyValuePair<Collider, Shape>> targets, out Vector3 point, out Vector3 normal)
        {
            Shape sphere = Shape.Segment(center, center, radius);
            Collider found = null;
            float depth = 0f;
            point = Vector3.zero;
            normal = Vector3.zero;
            foreach (KeyValuePair<Collider, Shape> target in targets)
            {
                Contact c = Test(sphere, target.Value);
                if (c.Depth > depth)
                {
                    depth = c.Depth;
                    found = target.Key;
                    point = c.Point;
                    normal = c.Normal;
                }
            }
            return found;
        }

        private static Collider[] Overlap(Shape shape, int layerMask)
        {
            var found = new List<Collider>();
            foreach (KeyValuePair<Collider, Shape> target in Candidates(layerMask))
            {
                if (Near(shape, target.Value, 0f) && Test(shape, target.Value).Depth > 0f)
                {
                    found.Add(target.Key);
                }
            }
            return found.ToArray();
        }

        // Enabled colliders on active objects whose layer is in the mask, with their world shapes.
        private static List<KeyValuePair<Collider, Shape>> Candidates(int layerMask)
        {
            var list = new List<KeyValuePair<Collider, Shape>>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    Shape shape = c.WorldShape();
                    if (shape != null)
                    {
                        list.Add(new KeyValuePair<Collider, Shape>(c, shape));
                    }
                }
            }
            return list;
        }

        #endregion

        #region Geometry

        // A world shape: a segment with a radius (sphere when both ends meet, else capsule) or a rotated box.
        internal class Shape
        {
            public bool IsBox;
            public Vector3 P0;
            public Vector3 P1;
            public float Radius;
            public Vector3 Center;
            public Quaternion Rotation;
            public Vector3 Half;
            public Vector3 Min;
            public Vector3 Max;

            public static Shape Segment(Vector3 p0, Vector3 p1, float radius)
            {
                Vector3 r = new Vector3(radius, radius, radius);
                return new Shape
                {
                    P0 = p0, P1 = p1, Radius = radius,
                    Min = Vector3.Min(p0, p1) - r,
                    Max = Vector3.Max(p0, p1) + r
                };
            }

            public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
            {
                Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
                Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
                Vector3 az = rotation * new Vector3(0f, 0f, half.z);
                Vector3 extent = Abs(ax) + Abs(ay) + Abs(az);
                return new Shape { IsBox = true, Center = center, Rotation = rotation, Half = half, Min = center - extent, Max = center + extent };
            }

            public void Translate(Vector3 d)
            {
                P0 = P0 + d;
                P1 = P1 + d;
                Center = Center + d;
                Min = Min + d;
                Max = Max + d;
            }
        }

        // Depth > 0 when overlapping; Normal points from b towards a; Point lies on b's surface.
        private struct Contact
        {
            public float Depth;
            public Vector3 Normal;
            public Vector3 Point;
        }

        private static bool Near(Shape a, Shape b, float margin)
        {
            return a.Min.x <= b.Max.x + margin && b.Min.x <= a.Max.x + margin
                && a.Min.y <= b.Max.y + margin && b.Min.y <= a.Max.y + margin
                && a.Min.z <= b.Max.z + margin && b.Min.z <= a.Max.z + margin;
        }

        private static Contact Test(Shape a, Shape b)
        {
            if (!a.IsBox && !b.IsBox)
            {
                return SegmentSegment(a, b);
            }
            if (!a.IsBox)
            {
                return SegmentBox(a, b);
            }
            if (!b.IsBox)
            {
                Contact c = SegmentBox(b, a);
                c.Point = c.Point + c.Normal * (-c.Depth);
                c.Normal = c.Normal * -1f;
                return c;
            }
            return BoxBox(a, b);
        }

        private static Contact SegmentSegment(Shape a, Shape b)
        {
            Vector3 pa;
            Vector3 pb;
            ClosestSegmentSegment(a.P0, a.P1, b.P0, b.P1, out pa, out pb);
            Vector3 d = pa - pb;
            float dist = d.magnitude;
            Vector3 n = dist > 1e-6f ? d / dist : Vector3.up;
            return new Contact { Depth = a.Radius + b.Radius - dist, Normal = n, Point = pb + n * b.Radius };
        }

        private static Contact SegmentBox(Shape a, Shape box)
        {
            Vector3 l0 = Quaternion.Inverse(box.Rotation) * (a.P0 - box.Center);
            Vector3 l1 = Quaternion.Inverse(box.Rotation) * (a.P1 - box.Center);
            Vector3 s = ClosestOnSegment(l0, l1, Vector3.zero);
            Vector3 cp = ClampToBox(s, box.Half);
            s = ClosestOnSegment(l0, l1, cp);
            cp = ClampToBox(s, box.Half);
            Vector3 d = s - cp;
            float dist = d.magnitude;
            Vector3 n;
            float depth;
            if (dist > 1e-6f)
            {
                n = d / dist;
                depth = a.Radius - dist;
            }
            else
            {
                // The segment reaches inside the box: leave through the nearest face.
                int axis = 0;
                float gap = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float g = Get(box.Half, i) - Math.Abs(Get(s, i));
                    if (g < gap)
                    {
                        gap = g;
                        axis = i;
                    }
                }
                float sign = Get(s, axis) >= 0f ? 1f : -1f;
                n = Unit(axis) * sign;
                depth = gap + a.Radius;
                cp = cp + n * gap;
            }
            return new Contact { Depth = depth, Normal = box.Rotation * n, Point = box.Center + box.Rotation * cp };
        }

        private static Contact BoxBox(Shape a, Shape b)
        {
            int axis = 0;
            float depth = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Math.Min(Get(a.Max, i), Get(b.Max, i)) - Math.Max(Get(a.Min, i), Get(b.Min, i));
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = i;
                }
            }
            Vector3 low = Vector3.Max(a.Min, b.Min);
            Vector3 high = Vector3.Min(a.Max, b.Max);
            float sign = Get(a.Center, axis) >= Get(b.Center, axis) ? 1f : -1f;
            return new Contact { Depth = depth, Normal = Unit(axis) * sign, Point = (low + high) * 0.5f };
        }

        private static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 d = b - a;
            float len2 = Vector3.Dot(d, d);
            if (len2 < 1e-12f)
            {
                return a;
            }
            return a + d * Math.Clamp(Vector3.Dot(p - a, d) / len2, 0f, 1f);
        }

        // Closest points of two segments (after Ericson, Real-Time Collision Detection 5.1.9).
        private static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1;
            Vector3 d2 = q2 - p2;
            Vector3 r = p1 - p2;
            float a = Vector3.Dot(d1, d1);
            float e = Vector3.Dot(d2, d2);
            float f = Vector3.Dot(d2, r);
            float s = 0f;
            float t = 0f;
            if (a > 1e-12f || e > 1e-12f)
            {
                if (a <= 1e-12f)
                {
                    t = Math.Clamp(f / e, 0f, 1f);
                }
                else
                {
                    float c = Vector3.Dot(d1, r);
                    if (e <= 1e-12f)
                    {
                        s = Math.Clamp(-c / a, 0f, 1f);
                    }
                    else
                    {
                        float b = Vector3.Dot(d1, d2);
                        float denom = a * e - b * b;
                        s = denom > 1e-12f ? Math.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
                        t = (b * s + f) / e;
                        if (t < 0f)
                        {
                            t = 0f;
                            s = Math.Clamp(-c / a, 0f, 1f);
                        }
                        else if (t > 1f)
                        {
                            t = 1f;
                            s = Math.Clamp((b - c) / a, 0f, 1f);
                        }
                    }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        private static Vector3 ClampToBox(Vector3 p, Vector3 half)
        {
            return new Vector3(Math.Clamp(p.x, -half.x, half.x), Math.Clamp(p.y, -half.y, half.y), Math.Clamp(p.z, -half.z, half.z));
        }

        #endregion

        #region Vector helpers (shared with the colliders and bodies)

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        internal static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
        }

        private static Vector3 Unit(int axis)
        {
            return axis == 0 ? Vector3.right : (axis == 1 ? Vector3.up : Vector3.forward);
        }

        internal static Vector3 Freeze(Vector3 v, RigidbodyConstraints constraints)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) { v.x = 0f; }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) { v.y = 0f; }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) { v.z = 0f; }
            return v;
        }

        #endregion
    }
}
