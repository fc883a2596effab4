using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Path smoothing: drops the waypoints that a straight line can skip, the line crossing only
    /// walkable cells no dearer than the cells of the part it replaces. The path then holds turning
    /// points, not neighbouring cells.
    /// </summary>
    public static class FloydFix
    {
        public static List<int> Floyd(List<int> path, AStarUtils finder)
        {
            if (path == null || path.Count < 3)
            {
                return path;
            }
            var rs = new List<int> { path[0] };
            int anchor = 0;
            int maxcost = finder.GetNode(path[0]).Cost;
            for (int i = 1; i < path.Count - 1; i++)
            {
                maxcost = Mathf.Max(maxcost, finder.GetNode(path[i + 1]).Cost);
                if (!LineOk(finder, finder.GetNode(path[anchor]), finder.GetNode(path[i + 1]), maxcost))
                {
                    rs.Add(path[i]);
                    anchor = i;
                    maxcost = Mathf.Max(finder.GetNode(path[i]).Cost, finder.GetNode(path[i + 1]).Cost);
                }
            }
            rs.Add(path[path.Count - 1]);
            return rs;
        }

        static bool LineOk(AStarUtils finder, AStarNode a, AStarNode b, int maxcost)
        {
            int steps = Mathf.Max(Mathf.Abs(b.X - a.X), Mathf.Abs(b.Y - a.Y)) * 4;
            for (int s = 1; s < steps; s++)
            {
                float t = (float)s / steps;
                float x = a.X + (b.X - a.X) * t, y = a.Y + (b.Y - a.Y) * t;
                // The line is as wide as a walker: the cells at both sides of a corner count.
                for (int c = 0; c < 4; c++)
                {
                    var n = finder.GetNode(Mathf.RoundToInt(x + (c % 2 == 0 ? -0.3f : 0.3f)), Mathf.RoundToInt(y + (c < 2 ? -0.3f : 0.3f)));
                    if (n == null || !n.walkable || n.Cost > maxcost)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
