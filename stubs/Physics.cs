// Stand-in for the Unity engine's physics (UnityEngine), plain: axis-aligned boxes and spheres,
// gravity, rigidbodies stopped against solid colliders axis by axis, trigger entries and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        internal virtual Vector3 Min => transform.position;
        internal virtual Vector3 Max => transform.position;
        internal virtual float Distance(Vector3 min, Vector3 max) => 0;
        internal bool Live => enabled && !doomed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Min => transform.position + center - size / 2;
        internal override Vector3 Max => transform.position + center + size / 2;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Min => transform.position + center - Vector3.one * radius;
        internal override Vector3 Max => transform.position + center + Vector3.one * radius;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        const float Eps = 1e-4f;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, int skip = -1)
        {
            for (int i = 0; i < 3; i++)
                if (i != skip && (aMin[i] >= bMax[i] - Eps || bMin[i] >= aMax[i] - Eps)) return false;
            return true;
        }

        static bool Touches(Collider trigger, Vector3 min, Vector3 max)
        {
            if (!(trigger is SphereCollider s)) return Overlap(min, max, trigger.Min, trigger.Max);
            Vector3 c = s.transform.position + s.center, near = c;
            for (int i = 0; i < 3; i++) near[i] = Mathf.Clamp(c[i], min[i], max[i]);
            return Vector3.Distance(c, near) < s.radius;
        }

        /// <summary>The nearest enabled box along the ray within maxDistance; a box holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            // Only box colliders are tested, so a sphere collider is never hit, unlike Unity,
            // whose raycasts hit every collider shape.
            foreach (BoxCollider box in colliders().OfType<BoxCollider>())
            {
                Vector3 min = box.Min, max = box.Max;
                if (Enumerable.Range(0, 3).All(i => origin[i] > min[i] && origin[i] < max[i])) continue;
                float near = 0, far = maxDistance;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(direction[i]) < 1e-9f)
                    {
                        miss = origin[i] < min[i] || origin[i] > max[i];
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && near < hitInfo.distance) hitInfo = new RaycastHit { collider = box, distance = near };
            }
            return hitInfo.collider != null;
        }

        static IEnumerable<Collider> colliders() => Engine.colliders.Where(c => c.Live);

        /// <summary>Moves each rigidbody by its velocity, axis by axis, stopping it against solid colliders, then sends trigger entries.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            List<Collider> live = colliders().ToList();
            touching.RemoveWhere(p => !p.Item2.Live);
            foreach (Rigidbody body in Engine.bodies.Where(b => !b.doomed && b.gameObject.activeInHierarchy).ToList())
            {
                if (body.useGravity) body.velocity += gravity * dt;
                List<Collider> own = live.Where(c => c.gameObject == body.gameObject && !c.isTrigger).ToList();
                Vector3 v = body.velocity;
                for (int axis = 0; axis < 3 && own.Count > 0; axis++)
                {
                    float d = v[axis] * dt;
                    if (d == 0) continue;
                    // Only the body's first solid collider is swept, and every collider, box or
                    // sphere, counts as its axis-aligned bounds with rotation and scale ignored,
                    // whereas Unity collides the true shapes of all the body's colliders.
                    Vector3 min = own[0].Min, max = own[0].Max;
                    bool blocked = false;
                    foreach (Collider c in live)
                    {
                        if (c.isTrigger || c.gameObject == body.gameObject || !Overlap(min, max, c.Min, c.Max, axis)) continue;
                        if (d < 0 && c.Max[axis] <= min[axis] + Eps && c.Max[axis] > min[axis] + d) { d = c.Max[axis] - min[axis]; blocked = true; }
                        if (d > 0 && c.Min[axis] >= max[axis] - Eps && c.Min[axis] < max[axis] + d) { d = c.Min[axis] - max[axis]; blocked = true; }
                    }
                    Vector3 p = body.transform.position;
                    p[axis] += d;
                    body.transform.position = p;
                    // A block only zeroes that axis of the velocity; Step sends no
                    // OnCollisionEnter, which Unity would send.
                    if (blocked) v[axis] = 0;
                }
                body.velocity = v;
                if (own.Count == 0)
                {
                    body.transform.position += v * dt;
                    continue;
                }
                foreach (Collider trigger in live.Where(c => c.isTrigger && c.gameObject != body.gameObject))
                {
                    bool now = Touches(trigger, own[0].Min, own[0].Max);
                    // Leaving a trigger only drops the pair here; Unity also sends OnTriggerExit
                    // to both objects.
                    if (!now) { touching.Remove((own[0], trigger)); continue; }
                    if (!touching.Add((own[0], trigger)) || !trigger.Live) continue;
                    Engine.SendToObject(trigger.gameObject, "OnTriggerEnter", own[0]);
                    Engine.SendToObject(body.gameObject, "OnTriggerEnter", trigger);
                }
            }
        }
    }
}
