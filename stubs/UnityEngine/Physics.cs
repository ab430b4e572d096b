// Engine stand-in: 2D colliders as boxes and Rigidbody2D moving by its velocity; no collision is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        private Vector2 m_Offset;

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>The world box the collider covers.</summary>
        public Bounds bounds
        {
            get { return GetBounds(); }
        }

        internal virtual Bounds GetBounds()
        {
            return Renderer.ToWorld(transform, new Bounds(m_Offset, Vector3.zero));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Bounds GetBounds()
        {
            return Renderer.ToWorld(transform, new Bounds(offset, m_Size));
        }
    }

    /// <summary>
    /// A body that moves its transform by its velocity each frame, right after FixedUpdate, as the engine's physics
    /// step does. Gravity, mass and collisions are not simulated: the game's bodies only walk along a line.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        private Vector2 m_Velocity;

        public Rigidbody2D()
        {
            bodies.Add(this);
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>The physics step: called by the player loop once a frame, after FixedUpdate.</summary>
        internal static void Simulate(float deltaTime)
        {
            bodies.RemoveAll(body => body.destroyed);
            foreach (var body in bodies.ToArray())
            {
                if (body.gameObjectValue == null || !body.gameObject.activeInHierarchy || body.m_Velocity == Vector2.zero) continue;
                body.transform.position += (Vector3)(body.m_Velocity * deltaTime);
            }
        }
    }
}
