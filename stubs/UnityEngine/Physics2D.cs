// Stand-in for Unity's 2D physics, plain: bodies with a circle collider move by their velocity,
// bounce off or pass through colliders without a body, and a circle cast finds the first hit.
// No gravity, no friction, bounciness 1; bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;

        /// <summary>
        /// A force over one fixed step at mass 1.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            // The velocity changes at once, with no mass applied. Unity collects the force and
            // applies it, divided by the body's mass, during the next physics step.
            velocity += force * EngineLoop.FixedStep;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal bool InPlay
        {
            get { return !destroyed && enabled && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 centroid;
        public Vector2 normal;
    }

    public static class Physics2D
    {
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Register(Component c)
        {
            if (c is Collider2D collider)
            {
                colliders.Add(collider);
            }
            else if (c is Rigidbody2D body)
            {
                bodies.Add(body);
            }
        }

        /// <summary>
        /// One fixed step: each simulated body moves, then every collider it starts to overlap
        /// sends a trigger, or reflects and pushes out the body and sends a collision.
        /// </summary>
        internal static void Simulate(float step)
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in bodies.ToArray())
            {
                CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
                if (!Moving(body, circle))
                {
                    continue;
                }
                body.transform.position += (Vector3)(body.velocity * step);
                foreach (Collider2D other in colliders.ToArray())
                {
                    if (!Moving(body, circle) || !other.InPlay || other.GetComponent<Rigidbody2D>() != null
                        || !Overlap(body.transform.position, circle.radius, other, out Vector2 normal, out float depth))
                    {
                        continue;
                    }
                    // Only Enter messages are sent, once per new contact. Unity also sends
                    // OnTriggerStay2D, OnTriggerExit2D, OnCollisionStay2D and OnCollisionExit2D.
                    touching.Add((circle, other));
                    if (contacts.Contains((circle, other)))
                    {
                        continue;
                    }
                    if (circle.isTrigger || other.isTrigger)
                    {
                        EngineLoop.SendMessage(body.gameObject, "OnTriggerEnter2D", other);
                        EngineLoop.SendMessage(other.gameObject, "OnTriggerEnter2D", circle);
                        continue;
                    }
                    if (Vector2.Dot(body.velocity, normal) < 0)
                    {
                        body.velocity = Vector2.Reflect(body.velocity, normal);
                    }
                    body.transform.position += (Vector3)(normal * (depth + 0.001f));
                    EngineLoop.SendMessage(body.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other });
                    EngineLoop.SendMessage(other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = circle });
                }
            }
            contacts = touching;
        }

        static bool Moving(Rigidbody2D body, CircleCollider2D circle)
        {
            return body.simulated && body.gameObject.activeInHierarchy && circle != null && circle.InPlay;
        }

        /// <summary>
        /// Whether a circle overlaps the collider, with the normal pointing out of the collider
        /// towards the circle and how deep the circle is in.
        /// </summary>
        static bool Overlap(Vector2 center, float radius, Collider2D other, out Vector2 normal, out float depth)
        {
            Vector2 position = other.transform.position;
            if (other is CircleCollider2D otherCircle)
            {
                Vector2 offset = center - position;
                float distance = offset.magnitude;
                normal = distance > 0 ? offset / distance : new Vector2(0, 1);
                depth = radius + otherCircle.radius - distance;
                return depth > 0;
            }
            Vector2 half = ((BoxCollider2D)other).size / 2;
            Vector2 local = center - position;
            Vector2 closest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
            Vector2 outside = local - closest;
            if (outside.magnitude > 0)
            {
                normal = outside.normalized;
                depth = radius - outside.magnitude;
                return depth > 0;
            }
            float inX = half.x - Math.Abs(local.x);
            float inY = half.y - Math.Abs(local.y);
            normal = inX < inY ? new Vector2(Math.Sign(local.x) >= 0 ? 1 : -1, 0) : new Vector2(0, Math.Sign(local.y) >= 0 ? 1 : -1);
            depth = Math.Min(inX, inY) + radius;
            return true;
        }

        /// <summary>
        /// Sweeps a circle from origin along direction and returns the first enabled collider on
        /// the mask's layers that it meets; collider is null when nothing is hit.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth)
        {
            // minDepth is never read here. Unity's CircleCast skips colliders whose z position is
            // below minDepth.
            RaycastHit2D best = new RaycastHit2D();
            float bestDistance = distance;
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in colliders)
            {
                if (c.InPlay && (layerMask & (1 << c.gameObject.layer)) != 0
                    && Sweep(origin, radius, dir, c, out float t, out Vector2 normal) && t <= bestDistance)
                {
                    bestDistance = t;
                    best.collider = c;
                    best.centroid = origin + dir * t;
                    best.normal = normal;
                }
            }
            return best;
        }

        static bool Sweep(Vector2 origin, float radius, Vector2 dir, Collider2D c, out float t, out Vector2 normal)
        {
            Vector2 position = c.transform.position;
            if (c is CircleCollider2D circle)
            {
                return RayCircle(origin, dir, position, circle.radius + radius, out t, out normal);
            }
            Vector2 half = ((BoxCollider2D)c).size / 2;
            normal = Vector2.zero;
            t = float.PositiveInfinity;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            Vector2 grown = half + new Vector2(radius, radius);
            Vector2 local = origin - position;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? local.x : local.y;
                float d = axis == 0 ? dir.x : dir.y;
                float h = axis == 0 ? grown.x : grown.y;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (Math.Abs(o) > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - o) / d;
                float t2 = (h - o) / d;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d));
                }
                far = Math.Min(far, t2);
            }
            if (near > far || far < 0)
            {
                return false;
            }
            t = Math.Max(near, 0);
            Vector2 hit = local + dir * t;
            if (Math.Abs(hit.x) > half.x && Math.Abs(hit.y) > half.y)
            {
                Vector2 corner = new Vector2(Math.Sign(hit.x) * half.x, Math.Sign(hit.y) * half.y);
                return RayCircle(local, dir, corner, radius, out t, out normal);
            }
            return true;
        }

        static bool RayCircle(Vector2 origin, Vector2 dir, Vector2 center, float radius, out float t, out Vector2 normal)
        {
            Vector2 m = origin - center;
            float b = Vector2.Dot(m, dir);
            float c = Vector2.Dot(m, m) - radius * radius;
            normal = Vector2.zero;
            t = 0;
            if (c > 0 && b > 0)
            {
                return false;
            }
            float discriminant = b * b - c;
            if (discriminant < 0)
            {
                return false;
            }
            t = Math.Max(-b - (float)Math.Sqrt(discriminant), 0);
            normal = (m + dir * t).normalized;
            return true;
        }
    }
}
