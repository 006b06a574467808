// Stand-in for Unity's 2D physics: triggers only, no collision response (bodies pass through walls).
// Not the engine: a plain replacement written from what the game's scripts call, so that they run here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual Vector2 Extents => default;
        internal bool Eligible => enabled && gameObject.InPlay;

        // An axis-aligned box around the collider's world shape.
        internal (Vector2 min, Vector2 max) Bounds()
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min, e = Extents;
            foreach (var (sx, sy) in new[] { (-1, -1), (-1, 1), (1, -1), (1, 1) })
            {
                Vector2 p = transform.TransformPoint(offset + new Vector2(sx * e.x, sy * e.y));
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
            return (min, max);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The box is treated as axis-aligned after rotation, because Bounds takes the world
        /// corners' enclosing box; Unity tests the rotated box itself.
        /// </summary>
        internal override Vector2 Extents => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// The circle is tested as its bounding square here, so near the corners it overlaps where
        /// Unity's circle would not.
        /// </summary>
        internal override Vector2 Extents => new Vector2(radius, radius);
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Behaviour
    {
        public float linearDamping;
        internal Vector2 velocityNow;
        Vector2? moveTarget;

        public Vector2 linearVelocity { get => velocityNow; set => velocityNow = value; }
        [Obsolete("Use linearVelocity")] public Vector2 velocity { get => velocityNow; set => velocityNow = value; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // Reached in the next physics step, in place of the velocity's motion.
        public void MovePosition(Vector2 p) => moveTarget = p;

        // Mass 1; the scripts only give impulses, which change the velocity by the force.
        public void AddForce(Vector2 force, ForceMode2D mode) => velocityNow += force;

        internal void Step(float dt)
        {
            position = moveTarget ?? position + velocityNow * dt;
            moveTarget = null;
            velocityNow *= 1 / (1 + dt * linearDamping);
        }
    }

    public static class Physics2D
    {
        internal static List<(Collider2D, Collider2D)> touching = new();

        static IEnumerable<Collider2D> Colliders() => Host.behaviours.OfType<Collider2D>().Where(c => c.Eligible);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Colliders().Where(c =>
        {
            var (min, max) = c.Bounds();
            var nearest = new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
            return (nearest - point).sqrMagnitude <= radius * radius;
        }).ToArray();

        // Moves the bodies, then sends enter, stay and exit to the scripts on both colliders' objects.
        internal static void Step()
        {
            foreach (var body in Host.behaviours.OfType<Rigidbody2D>().ToList())
                if (body.gameObject.InPlay) body.Step(Time.fixedDeltaTime);

            var boxes = Colliders().Select(c => (c, box: c.Bounds())).OrderBy(e => e.box.min.x).ToList();
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count && boxes[j].box.min.x <= boxes[i].box.max.x; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    // Any two eligible colliders on different objects form a pair here, with no
                    // check for a trigger flag or a Rigidbody2D; Unity sends trigger messages only
                    // when one collider is a trigger and one of the two objects has a Rigidbody2D.
                    if (a.c.gameObject == b.c.gameObject || b.box.min.y > a.box.max.y || a.box.min.y > b.box.max.y) continue;
                    now.Add(a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c));
                }
            var before = touching.ToHashSet();
            var after = now.ToHashSet();
            var previous = touching;
            touching = now;
            foreach (var pair in now) Send(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in previous)
                if (!after.Contains(pair)) Send(pair, "OnTriggerExit2D");
        }

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            if (!pair.a.destroyed && pair.a.gameObject.activeInHierarchy) Host.Send(pair.a.gameObject, message, pair.b);
            if (!pair.b.destroyed && pair.b.gameObject.activeInHierarchy) Host.Send(pair.b.gameObject, message, pair.a);
        }
    }
}
