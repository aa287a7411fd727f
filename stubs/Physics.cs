// Stand-in for Unity's physics (UnityEngine): every collider is an axis-aligned box; bodies fall
// and move by their velocity; trigger and collision messages where overlaps start or end.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        internal Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal bool Live
        {
            get { return Alive && enabled && gameObject.InScene && gameObject.activeInHierarchy; }
        }

        internal Vector3 Min(Vector3 at)
        {
            return at - size / 2;
        }

        internal Vector3 Max(Vector3 at)
        {
            return at + size / 2;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        internal Vector3 velocity;

        /// <summary>An impulse on a body of unit mass.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Live()
        {
            List<Collider> list = new List<Collider>();
            foreach (Component c in Engine.components)
            {
                if (c is Collider col && col.Live)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Live())
            {
                Vector3 p = c.transform.position, lo = c.Min(p), hi = c.Max(p);
                float enter = 0, exit = float.MaxValue;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float a = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
                    float b = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < a || o > b;
                        continue;
                    }
                    float t0 = (a - o) / d, t1 = (b - o) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t0, t1));
                    exit = Mathf.Min(exit, Mathf.Max(t0, t1));
                }
                if (miss || enter > exit || enter <= 0 || enter > best)
                {
                    continue;
                }
                best = enter;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(enter) };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Live())
            {
                Vector3 p = c.transform.position, lo = c.Min(p), hi = c.Max(p);
                Vector3 near = new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
                if (Vector3.Distance(near, position) <= radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        static bool Moving(Collider c)
        {
            Rigidbody body = c.attachedRigidbody;
            return body != null && !body.isKinematic;
        }

        /// <summary>A live collider's box this step and whether a body carries it.</summary>
        struct Shape
        {
            public Collider collider;
            public Vector3 min, max;
            public bool carried;
        }

        static List<Shape> Shapes()
        {
            List<Shape> shapes = new List<Shape>();
            foreach (Collider c in Live())
            {
                Vector3 p = c.transform.position;
                shapes.Add(new Shape { collider = c, min = c.Min(p), max = c.Max(p), carried = c.attachedRigidbody != null });
            }
            return shapes;
        }

        static bool Overlap(Vector3 a0, Vector3 a1, Shape b)
        {
            return a0.x <= b.max.x && a1.x >= b.min.x && a0.y <= b.max.y && a1.y >= b.min.y && a0.z <= b.max.z && a1.z >= b.min.z;
        }

        internal static void Step()
        {
            List<Shape> solid = Shapes().FindAll(s => !s.carried && !s.collider.isTrigger);
            foreach (Component comp in Engine.components.ToArray())
            {
                if (!(comp is Rigidbody body) || body.isKinematic || !body.Alive || !body.gameObject.InScene || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                body.velocity += gravity * Time.fixedDeltaTime;
                Vector3 from = body.transform.position, to = from + body.velocity * Time.fixedDeltaTime;
                bool blocked = false, resting = false;
                foreach (Component part in body.gameObject.components)
                {
                    if (!(part is Collider own) || !own.Live || own.isTrigger)
                    {
                        continue;
                    }
                    foreach (Shape other in solid)
                    {
                        if (Overlap(own.Min(to), own.Max(to), other))
                        {
                            blocked = true;
                            resting |= Overlap(own.Min(from), own.Max(from), other);
                        }
                    }
                }
                if (!resting)
                {
                    body.transform.position = to;
                }
                if (blocked)
                {
                    body.velocity = Vector3.zero;
                }
            }
            List<Shape> shapes = Shapes();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Shape a in shapes)
            {
                if (!a.carried)
                {
                    continue;
                }
                foreach (Shape b in shapes)
                {
                    if (a.collider != b.collider && b.collider.gameObject != a.collider.gameObject && Overlap(a.min, a.max, b))
                    {
                        now.Add(a.collider.id < b.collider.id ? (a.collider, b.collider) : (b.collider, a.collider));
                    }
                }
            }
            foreach ((Collider a, Collider b) in contacts)
            {
                if (!now.Contains((a, b)) && a.Live && b.Live && (a.isTrigger || b.isTrigger))
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerExit", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerExit", a);
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                if (contacts.Contains((a, b)))
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
                }
                else if (Moving(a) || Moving(b))
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                }
            }
            contacts = now;
        }

        internal static void Clear()
        {
            contacts.Clear();
        }
    }
}
