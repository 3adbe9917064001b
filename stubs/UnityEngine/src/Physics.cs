// Stand-in for the Unity engine (UnityEngine.dll): plain physics for the simulator's scripts (Selnovia.Simulator).
// Every collider is a box (center and size in its object's axes; a MeshCollider is the box of its object);
// rays hit the boxes they enter (not those they start in); wheels are rays downward that carry their body,
// drive it by motor torque over radius, brake it and keep it from sliding sideways; bodies move by their
// velocity under gravity, axis by axis, stopped by other colliders; touching boxes send the collision
// messages (enter, stay, exit) to both objects and to the body's object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center, size = Vector3.one;

        internal bool Live { get { return enabled && !destroyed && go.active && go.InScene; } }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.rigidbody; if (r) return r; }
                return null;
            }
        }

        Vector3 Half { get { return Vector3.Scale(transform.lossyScale, size) / 2; } }
        internal void Box(out Vector3 min, out Vector3 max)
        {
            Quaternion r = transform.rotation;
            Vector3 h = Half, c = transform.TransformPoint(center), e = Vector3.zero;
            for (int i = 0; i < 3; i++) { Vector3 a = Vector3.zero; a[i] = 1; a = r * a; e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)) * Math.Abs(h[i]); }
            min = c - e; max = c + e;
        }

        internal virtual bool Cast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.TransformPoint(center)), d = inv * ray.direction, h = Half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float hi = Math.Abs(h[i]);
                if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > hi) return false; continue; }
                float t1 = (-hi - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
            }
            if (near > far || near < 0) return false;
            Vector3 p = o + d * near;
            // Every box hit gets a texture coordinate from the hit point's x and z across the box,
            // whereas Unity reports one only for a mesh collider and zero for other colliders.
            hit = new RaycastHit { distance = near, point = ray.GetPoint(near), collider = this,
                textureCoord = new Vector2(p.x / (2 * Math.Abs(h.x)) + 0.5f, p.z / (2 * Math.Abs(h.z)) + 0.5f) };
            return true;
        }
    }

    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    public struct WheelHit
    {
        /// <summary>
        /// The ground hit names only the collider under the wheel; Unity's WheelHit also gives the
        /// point, normal, force and slips.
        /// </summary>
        public Collider collider;
    }

    /// <summary>A ray of radius + suspensionDistance down from its center; rays do not hit it.</summary>
    public class WheelCollider : Collider
    {
        public float radius = 0.5f, suspensionDistance = 0.1f, motorTorque, brakeTorque;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
        internal WheelHit hit;
        internal bool grounded;
        public bool GetGroundHit(out WheelHit h) { h = hit; return grounded; }
        internal override bool Cast(Ray ray, out RaycastHit h) { h = new RaycastHit(); return false; }
    }

    /// <summary>
    /// Bodies exert no force on each other: a moving body is stopped by another body's colliders as
    /// by a wall, where Unity's dynamic bodies push each other. The step never turns a body, and
    /// centerOfMass and angularDrag are only held.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, centerOfMass;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
    }

    /// <summary>Names the other collider of a contact.</summary>
    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        const int DefaultMask = ~(1 << 2);
        const float Skin = 0.005f;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<long> ignored = new HashSet<long>();
        internal static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

        static long Key(Collider a, Collider b)
        {
            int i = a.GetInstanceID(), j = b.GetInstanceID();
            return i < j ? (long)i << 32 | (uint)j : (long)j << 32 | (uint)i;
        }
        /// <summary>
        /// There is no overload with Unity's ignore flag, so a pair cannot be made to collide again
        /// through this call.
        /// </summary>
        public static void IgnoreCollision(Collider a, Collider b) { ignored.Add(Key(a, b)); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultMask)
        {
            return Raycast(new Ray(origin, direction), out RaycastHit hit, distance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultMask)
        {
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }
        /// <summary>The nearest collider on the ray within distance, on a layer in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultMask)
        {
            return Cast(ray, distance, out hit, layerMask, Engine.colliders.Where(c => c.Live));
        }

        static bool Cast(Ray ray, float distance, out RaycastHit hit, int mask, IEnumerable<Collider> colliders)
        {
            hit = new RaycastHit { distance = distance };
            bool found = false;
            foreach (Collider c in colliders)
                if ((mask & 1 << c.gameObject.layer) != 0 && c.Cast(ray, out RaycastHit h) && h.distance <= hit.distance) { hit = h; found = true; }
            if (!found) hit = new RaycastHit();
            return found;
        }

        static bool Overlap(Collider a, Collider b, float margin)
        {
            a.Box(out Vector3 amin, out Vector3 amax);
            b.Box(out Vector3 bmin, out Vector3 bmax);
            for (int i = 0; i < 3; i++) if (amax[i] + margin <= bmin[i] || bmax[i] + margin <= amin[i]) return false;
            return !ignored.Contains(Key(a, b));
        }

        static bool Toward(Collider c, Collider o, int axis, float step)
        {
            return (o.transform.TransformPoint(o.center) - c.transform.TransformPoint(c.center))[axis] * step > 0;
        }

        /// <summary>One fixed step: moves every body that is not kinematic, then sends the collision messages.</summary>
        internal static void Step(float dt)
        {
            Collider[] all = Engine.colliders.Where(c => c.Live).ToArray();
            var now = new Dictionary<long, Collider[]>();
            foreach (Rigidbody rb in all.Select(c => c.attachedRigidbody).Where(r => r && !r.isKinematic && r.gameObject.active).Distinct())
            {
                Transform t = rb.transform;
                Vector3 v = rb.velocity;
                Collider[] own = all.Where(c => c.attachedRigidbody == rb).ToArray();
                Collider[] solid = own.Where(c => !(c is WheelCollider)).ToArray();
                Collider[] others = all.Where(c => c.attachedRigidbody != rb && !(c is WheelCollider)).ToArray();
                if (rb.useGravity) v += gravity * dt;
                WheelCollider[] wheels = own.OfType<WheelCollider>().ToArray();
                foreach (WheelCollider w in wheels)
                {
                    Transform wt = w.transform;
                    w.grounded = Cast(new Ray(wt.TransformPoint(w.center), -wt.up), w.radius + w.suspensionDistance, out RaycastHit h, DefaultMask, others);
                    w.hit = new WheelHit { collider = h.collider };
                }
                WheelCollider[] onGround = wheels.Where(w => w.grounded).ToArray();
                foreach (WheelCollider w in onGround)
                {
                    now[Key(w, w.hit.collider)] = new Collider[] { w, w.hit.collider };
                    // The brake holds the wheel against its motor too; together they push no harder than the
                    // wheel's share of the body's weight allows (friction 1).
                    float grip = gravity.magnitude * dt / onGround.Length;
                    Vector3 f = w.transform.forward, r = w.transform.right;
                    float along = Vector3.Dot(v, f), u = along + w.motorTorque / w.radius / rb.mass * dt;
                    float brake = w.brakeTorque / w.radius / rb.mass * dt;
                    u -= Mathf.Clamp(u, -brake, brake);
                    v += f * Mathf.Clamp(u - along, -grip, grip) - r * Vector3.Dot(v, r);
                }
                if (onGround.Length > 0 && v.y < 0) v.y = 0;
                v *= 1 / (1 + rb.drag * dt);
                for (int a = 0; a < 3; a++)
                {
                    Vector3 d = Vector3.zero;
                    d[a] = v[a] * dt;
                    if (d[a] == 0) continue;
                    // A move may not go into a collider, nor deeper into one it already overlaps (after a turn).
                    var inside = new HashSet<long>(solid.SelectMany(c => others.Where(o => Overlap(c, o, -Skin)).Select(o => Key(c, o))));
                    t.position += d;
                    if (solid.Any(c => others.Any(o => Overlap(c, o, -Skin) && (!inside.Contains(Key(c, o)) || Toward(c, o, a, d[a])))))
                    { t.position -= d; v[a] = 0; }
                }
                rb.velocity = v;
                foreach (Collider c in solid) foreach (Collider o in others.Where(o => Overlap(c, o, Skin))) now[Key(c, o)] = new Collider[] { c, o };
            }
            foreach (var kv in now) Message(kv.Value, contacts.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach (var kv in contacts.Where(kv => !now.ContainsKey(kv.Key))) Message(kv.Value, "OnCollisionExit");
            contacts = now;
        }

        static void Message(Collider[] pair, string method)
        {
            for (int i = 0; i < 2; i++)
            {
                Collider self = pair[i], other = pair[1 - i];
                if (!self) continue;
                var col = new Collision { collider = other };
                Rigidbody body = self.attachedRigidbody;
                Engine.SendAll(self.gameObject, method, col);
                if (body && body.gameObject != self.gameObject) Engine.SendAll(body.gameObject, method, col);
            }
        }
    }
}
