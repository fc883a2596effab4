/*
 * Runs A* searches over a grid of AStarNode cells built once in the constructor. Each node keeps a
 * list of the neighbours it links to; AStarNode.AddUnit calls UpdateLinksAround when a node's
 * walkability flips, so searches only read the links. The per-search fields on the nodes (G, Seen,
 * Closed, Parent, Depth) are reused across searches. Each search gets a new stamp, and a field
 * counts only when it carries the current stamp, so nothing is cleared between searches.
 */
using System;
using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>
    /// A* over a w x h grid of AStarNode (key x + y * w). Moves go to the 8 neighbours (4 when
    /// fourway), a diagonal only when both side cells are walkable. Paths are the keys to walk,
    /// the start left out and the end included.
    /// </summary>
    public class AStarUtils
    {
        readonly int m_iW, m_iH;
        readonly bool m_bFourWay;
        readonly AStarNode[] m_arrNodes;
        /// <summary>
        /// Raised once per Search; node search fields whose Seen or Closed stamp differs belong to
        /// an earlier search.
        /// </summary>
        int m_iStamp;

        public AStarUtils(int w, int h, bool fourway)
        {
            m_iW = w;
            m_iH = h;
            m_bFourWay = fourway;
            m_arrNodes = new AStarNode[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    m_arrNodes[x + y * w] = new AStarNode(this, x, y, x + y * w);
                }
            }
            // Links are built only after every node exists, because UpdateLinks looks up neighbour
            // nodes.
            foreach (var n in m_arrNodes)
            {
                UpdateLinks(n);
            }
        }

        public AStarNode GetNode(int x, int y)
        {
            return x >= 0 && y >= 0 && x < m_iW && y < m_iH ? m_arrNodes[x + y * m_iW] : null;
        }

        public AStarNode GetNode(int key)
        {
            return key >= 0 && key < m_arrNodes.Length ? m_arrNodes[key] : null;
        }

        /// <summary>
        /// Rebuilds the node and its up to 8 neighbours. A neighbour's links depend on this node
        /// being walkable, both as a target and as a side cell of a diagonal.
        /// </summary>
        internal void UpdateLinksAround(AStarNode node)
        {
            for (int dy = -1; dy <= 1; dy++)
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    var n = GetNode(node.X + dx, node.Y + dy);
                    if (n != null)
                    {
                        UpdateLinks(n);
                    }
                }
            }
        }

        void UpdateLinks(AStarNode node)
        {
            node.links.Clear();
            if (!node.walkable)
            {
                return;
            }
            for (int dy = -1; dy <= 1; dy++)
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    // Skips the node itself, and in fourway mode every diagonal.
                    if (dx == 0 && dy == 0 || dx != 0 && dy != 0 && m_bFourWay)
                    {
                        continue;
                    }
                    var n = GetNode(node.X + dx, node.Y + dy);
                    if (n == null || !n.walkable)
                    {
                        continue;
                    }
                    // No corner cutting: a step from (2,2) to (3,3) needs (3,2) and (2,3)
                    // walkable. These lookups are never null, since the diagonal cell being inside
                    // the grid puts both side cells inside it too.
                    if (dx != 0 && dy != 0 && (!GetNode(node.X + dx, node.Y).walkable || !GetNode(node.X, node.Y + dy).walkable))
                    {
                        continue;
                    }
                    node.links.Add(n);
                }
            }
        }

        /// <summary>Shortest path by steps, the node costs left aside.</summary>
        public List<int> FindGridPath(AStarNode from, AStarNode to, bool justtouch = false, Func<int, int, bool> StopFun = null)
        {
            return Search(from, to, justtouch, StopFun, false);
        }

        /// <summary>Cheapest path, each step costing the cost of the node entered.</summary>
        public List<int> FindGridPathEx(AStarNode from, AStarNode to, bool justtouch = false, Func<int, int, bool> StopFun = null)
        {
            return Search(from, to, justtouch, StopFun, true);
        }

        /// <summary>
        /// Ends at to, or with touch at a node linked to it, or at the first node for which
        /// StopFun(key, steps from the start) is true. Null when none is reached.
        /// </summary>
        List<int> Search(AStarNode from, AStarNode to, bool touch, Func<int, int, bool> stop, bool weighted)
        {
            if (from == null || to == null)
            {
                return null;
            }
            int stamp = ++m_iStamp;
            var open = new PriorityQueue<AStarNode, float>();
            from.G = 0;
            from.Depth = 0;
            from.Parent = null;
            from.Seen = stamp;
            open.Enqueue(from, Heuristic(from, to));
            while (open.TryDequeue(out AStarNode n, out float _))
            {
                // A node is enqueued again whenever a cheaper G is found; the older, stale entries
                // are dropped here.
                if (n.Closed == stamp)
                {
                    continue;
                }
                n.Closed = stamp;
                // The goal is tested on dequeue, so Depth is the step count along the chosen path.
                // When from equals to, the result is an empty list.
                if (n == to || touch && n.links.Contains(to) || stop != null && stop(n.Key, n.Depth))
                {
                    var rs = new List<int>(n.Depth);
                    // Follows Parent back to from, which is left out; a node at Depth 3 yields 3
                    // keys.
                    for (var p = n; p != from; p = p.Parent)
                    {
                        rs.Add(p.Key);
                    }
                    rs.Reverse();
                    return rs;
                }
                foreach (var l in n.links)
                {
                    if (l.Closed == stamp)
                    {
                        continue;
                    }
                    // Example, weighted: a diagonal step into a node of Cost 5 adds 1.4142 × 5 =
                    // 7.071. Max makes a Cost of 0 count as 1.
                    float g = n.G + (l.X != n.X && l.Y != n.Y ? 1.4142f : 1f) * (weighted ? Math.Max(1, l.Cost) : 1);
                    if (l.Seen != stamp || g < l.G)
                    {
                        l.Seen = stamp;
                        l.G = g;
                        l.Parent = n;
                        l.Depth = n.Depth + 1;
                        open.Enqueue(l, g + Heuristic(l, to));
                    }
                }
            }
            return null;
        }

        static float Heuristic(AStarNode a, AStarNode b)
        {
            int dx = Math.Abs(a.X - b.X), dy = Math.Abs(a.Y - b.Y);
            // Octile distance: dx = 3, dy = 1 gives 3.4142, the cost of 2 straight steps plus 1
            // diagonal on an open grid.
            return Math.Max(dx, dy) + 0.4142f * Math.Min(dx, dy);
        }
    }
}
