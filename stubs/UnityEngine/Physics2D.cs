/*
 * Stand-in for the Unity engine: 2D colliders and overlap tests over the active colliders. The z of
 * a position is ignored, but where several colliders hold a point the one of lowest z is given.
 */
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public abstract class Collider2D : Behaviour {
        public abstract Bounds bounds { get; }
        internal abstract bool Overlaps(Vector2 point, float radius);
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds {
            get { return new Bounds(transform.position, new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0)); }
        }

        internal override bool Overlaps(Vector2 point, float radius) {
            Bounds b = bounds;
            float dx = point.x - Math.Clamp(point.x, b.min.x, b.max.x), dy = point.y - Math.Clamp(point.y, b.min.y, b.max.y);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;

        public override Bounds bounds {
            get { return new Bounds(transform.position, new Vector3(2 * radius * transform.localScale.x, 2 * radius * transform.localScale.x, 0)); }
        }

        internal override bool Overlaps(Vector2 point, float r) {
            Vector3 c = transform.position;
            float reach = radius * transform.localScale.x + r;
            return (point.x - c.x) * (point.x - c.x) + (point.y - c.y) * (point.y - c.y) <= reach * reach;
        }
    }

    public static class Physics2D {
        // The default mask takes every layer but 2, Ignore Raycast.
        public static Collider2D OverlapPoint(Vector2 point) {
            return Overlap(point, 0, ~(1 << 2));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) {
            return Overlap(point, radius, layerMask);
        }

        static Collider2D Overlap(Vector2 point, float radius, int layerMask) {
            return SceneManager.ActiveComponents().OfType<Collider2D>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(point, radius))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
    }
}
