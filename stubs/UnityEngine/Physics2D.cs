// Stand-in for the Unity engine (not Unity's code): renderers' bounds, 2D colliders, Rigidbody2D and Physics2D queries.
using System;

namespace UnityEngine
{
    /// <summary>Draws nothing; it only has world bounds.</summary>
    public abstract class Renderer : Component
    {
        public Material material { get; set; }
        public abstract Bounds bounds { get; }

        /// <summary>The world box around a local rectangle of t.</summary>
        internal static Bounds WorldBox(Transform t, Vector2 lo, Vector2 hi)
        {
            var corners = new Vector3[4];
            for (int i = 0; i < 4; i++)
                corners[i] = t.TransformPoint(new Vector3(i % 2 == 0 ? lo.x : hi.x, i < 2 ? lo.y : hi.y, 0));
            return Bounds.Around(corners);
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Vector2? explicitSize;

        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        /// <summary>The drawn size: the sprite's size until set.</summary>
        public Vector2 size
        {
            get => explicitSize ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero);
            set => explicitSize = value;
        }

        public override Bounds bounds
        {
            get
            {
                Vector2 pivot = sprite != null ? sprite.pivotNormalized : new Vector2(0.5f, 0.5f), s = size;
                return WorldBox(transform, -Vector2.Scale(pivot, s), Vector2.Scale(Vector2.one - pivot, s));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = { Vector3.zero, Vector3.forward };

        public int numCapVertices { get; set; }
        public float widthMultiplier { get; set; } = 1;

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, value);
        }

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        public Vector3 GetPosition(int index) => points[index];

        /// <summary>The box of the points (in world space) widened by half the width on every side.</summary>
        public override Bounds bounds
        {
            get
            {
                Bounds b = Bounds.Around(points);
                b.size += Vector3.one * widthMultiplier;
                return b;
            }
        }
    }

    /// <summary>Each fixed step gravity (-9.81 times gravityScale) changes the velocity, then the body moves by it.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public abstract Bounds bounds { get; }

        internal abstract bool HitsCircle(Vector2 center, float radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds => Renderer.WorldBox(transform, offset - size * 0.5f, offset + size * 0.5f);

        /// <summary>Added to an object with a line or sprite renderer, it takes that renderer's bounds.</summary>
        internal override void OnAdded()
        {
            Renderer r = go.GetComponent<Renderer>();
            if (r == null)
                return;
            Bounds b = r.bounds;
            Vector3 scale = transform.lossyScale;
            size = new Vector2(scale.x == 0 ? 0 : b.size.x / Math.Abs(scale.x), scale.y == 0 ? 0 : b.size.y / Math.Abs(scale.y));
            offset = transform.InverseTransformPoint(b.center);
        }

        internal override bool HitsCircle(Vector2 center, float radius)
        {
            Bounds b = bounds;
            float dx = center.x - Math.Clamp(center.x, b.min.x, b.max.x), dy = center.y - Math.Clamp(center.y, b.min.y, b.max.y);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Bounds(transform.TransformPoint(offset), new Vector3(2 * r, 2 * r, 0));
            }
        }

        internal override bool HitsCircle(Vector2 center, float radius)
        {
            Bounds b = bounds;
            float reach = radius + b.extents.x;
            return (center - (Vector2)b.center).sqrMagnitude <= reach * reach;
        }
    }

    public static class Physics2D
    {
        /// <summary>The first active collider on a layer in the mask that overlaps the circle, else null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in Engine.Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.HitsCircle(point, radius))
                    return c;
            return null;
        }
    }
}
