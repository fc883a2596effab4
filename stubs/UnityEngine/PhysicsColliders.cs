// Stand-in for the Unity engine: colliders and Physics2D.OverlapPoint (a lookup over the live 2D colliders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_All = new List<Collider2D>();

        public Collider2D()
        {
            s_All.Add(this);
        }

        public Vector2 offset { get; set; }

        // A collider without a shape covers no point; the shaped ones say what they cover.
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // An axis-aligned box around the position, sized by size and the world scale.
        public override bool OverlapPoint(Vector2 point)
        {
            float sx = 1f, sy = 1f;
            for (Transform t = transform; t != null; t = t.parent)
            {
                sx *= t.localScale.x;
                sy *= t.localScale.y;
            }
            Vector2 c = (Vector2)transform.position + new Vector2(offset.x * sx, offset.y * sy);
            return Math.Abs(point.x - c.x) <= Math.Abs(size.x * sx) / 2f && Math.Abs(point.y - c.y) <= Math.Abs(size.y * sy) / 2f;
        }
    }

    public static class Physics2D
    {
        // The first enabled collider on an active scene object whose layer is in the mask and which holds the point.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D.s_All.RemoveAll(c => c == null);
            return Collider2D.s_All.Find(c => c.m_GameObject != null && !c.m_GameObject.m_Asset && c.enabled && c.gameObject.activeInHierarchy
                && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point));
        }
    }
}
