// Stand-in for Unity's physics (UnityEngine: Collider, Rigidbody, CharacterJoint, Collision, RaycastHit,
// Physics): box colliders centred on their objects, bodies that move, fall and come to rest on the floor,
// and the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Boxes stay axis-aligned and centred on the object whatever its rotation; Unity's
        /// BoxCollider turns with its transform and has a centre offset.
        /// </summary>
        internal Vector3 Min => transform.position - size / 2;
        internal Vector3 Max => transform.position + size / 2;
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Velocity changes at once here; Unity adds the force during its next physics step.
            if (!isKinematic)
                velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);
        }
    }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();
        static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

        static Tuple<Collider, Collider> Pair(Collider a, Collider b) => a.id < b.id ? Tuple.Create(a, b) : Tuple.Create(b, a);

        internal static void Clear()
        {
            ignored.Clear();
            contacts.Clear();
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore)
                ignored.Add(Pair(a, b));
            else
                ignored.Remove(Pair(a, b));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Engine.Live<Collider>().Where(c => c.enabled))
            {
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (origin[i] < c.Min[i] || origin[i] > c.Max[i])
                            near = float.MaxValue;
                        continue;
                    }
                    float t1 = (c.Min[i] - origin[i]) / d[i], t2 = (c.Max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A ray that starts inside a collider does not hit it.
                if (near <= far && near > 0 && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c, point = origin + d * near };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Overlap(Collider a, Collider b)
        {
            for (int i = 0; i < 3; i++)
                if (a.Min[i] > b.Max[i] + 0.01f || b.Min[i] > a.Max[i] + 0.01f)
                    return false;
            return true;
        }

        // One physics step: bodies move, fall, land on "Location" colliders and slow to rest there; then the
        // trigger and collision messages of the pairs that start or stop overlapping.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = Engine.Live<Collider>().Where(c => c.enabled).ToList();
            // Only non-trigger colliders tagged "Location" stop a falling body here; in Unity any
            // non-trigger collider blocks it.
            var floors = colliders.Where(c => c.tag == "Location" && !c.isTrigger).ToList();
            foreach (var body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic))
            {
                var own = body.GetComponent<Collider>();
                float half = own != null && own.enabled ? own.size.y / 2 : 0;
                if (body.useGravity)
                    body.velocity += gravity * dt;
                var p = body.transform.position + body.velocity * dt;
                bool resting = false;
                foreach (var f in floors)
                {
                    float top = f.Max.y;
                    if (p.x >= f.Min.x && p.x <= f.Max.x && p.z >= f.Min.z && p.z <= f.Max.z && p.y - half < top + 0.001f && p.y - half > f.Min.y)
                    {
                        p.y = top + half;
                        resting = true;
                    }
                }
                if (resting)
                {
                    var v = new Vector3(body.velocity.x, Math.Max(0, body.velocity.y), body.velocity.z) * Math.Max(0, 1 - 4 * dt);
                    body.velocity = v.magnitude < 0.1f ? Vector3.zero : v;
                }
                body.transform.position = p;
            }

            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    var pair = Pair(a, b);
                    if ((ra == null && rb == null) || ignored.Contains(pair) || !Overlap(a, b))
                        continue;
                    now.Add(pair);
                    if (contacts.Contains(pair))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else if ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
                    {
                        Send(a, "OnCollisionEnter", new Collision { collider = b });
                        Send(b, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            // Only trigger pairs get an exit message; Unity also sends OnCollisionExit, and the
            // Stay messages, which are never sent here.
            foreach (var pair in contacts.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed))
                if (pair.Item1.isTrigger || pair.Item2.isTrigger)
                {
                    Send(pair.Item1, "OnTriggerExit", pair.Item2);
                    Send(pair.Item2, "OnTriggerExit", pair.Item1);
                }
            contacts = now;
        }

        // As in Unity, the message goes to the collider's object and to the object of its body.
        static void Send(Collider c, string method, object arg)
        {
            Engine.Send(c.gameObject, method, arg);
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject)
                Engine.Send(body.gameObject, method, arg);
        }
    }
}
