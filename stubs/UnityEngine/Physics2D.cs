// Stand-in for Unity's 2D physics: bodies, colliders and the circle cast.
using System;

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
            velocity += force * EngineLoop.FixedStep;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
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
        public Vector2 point;
        public Vector2 normal;
    }

    public static class Physics2D
    {
        internal static void Simulate(float step)
        {
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth)
        {
            return new RaycastHit2D();
        }
    }
}
