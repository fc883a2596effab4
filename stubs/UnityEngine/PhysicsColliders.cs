// Stand-in for the Unity engine: colliders and Physics2D.OverlapPoint (a lookup over the live 2D colliders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class BoxCollider : Component
    {
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_All = new List<Collider2D>();

        public Collider2D()
        {
            s_All.Add(this);
        }

        // A collider without a shape covers no point; the shaped ones say what they cover.
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        // An axis-aligned box of the default size (1 by 1) around the position, scaled by the world scale.
        public override bool OverlapPoint(Vector2 point)
        {
            float sx = 1f, sy = 1f;
            for (Transform t = transform; t != null; t = t.parent)
            {
                sx *= t.localScale.x;
                sy *= t.localScale.y;
            }
            Vector3 c = transform.position;
            return Math.Abs(point.x - c.x) <= Math.Abs(sx) / 2f && Math.Abs(point.y - c.y) <= Math.Abs(sy) / 2f;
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
