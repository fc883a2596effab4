using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>A cell of an AStarUtils grid: its cost units, whether it can be walked, and the
    /// neighbours it links to.</summary>
    public class AStarNode
    {
        /// <summary>A node whose cost reaches this can't be walked (a terrain's PathCost of 100, a
        /// fogged cell's extra 1000).</summary>
        public const int BlockCost = 100;

        public readonly int X, Y, Key;
        public bool walkable = true;
        public bool UserData;
        public List<AStarNode> links = new List<AStarNode>(8);
        public int Cost { get; private set; }

        internal AStarUtils Owner;
        // Search state, valid for the search whose stamp it carries.
        internal float G;
        internal int Depth, Seen, Closed;
        internal AStarNode Parent;

        List<AStarUnit> m_lisUnits = new List<AStarUnit>(1);

        public AStarNode(AStarUtils owner, int x, int y, int key)
        {
            Owner = owner;
            X = x;
            Y = y;
            Key = key;
        }

        public AStarUnit GetUnit(int i)
        {
            return i >= 0 && i < m_lisUnits.Count ? m_lisUnits[i] : null;
        }

        /// <summary>
        /// With refresh, a unit already on the node is only re-read (its cost may have changed);
        /// otherwise the unit is added. The cost and walkability are then recomputed, and the links
        /// around the node follow a change of walkability.
        /// </summary>
        public void AddUnit(AStarUnit unit, bool refresh)
        {
            if (!refresh || !m_lisUnits.Contains(unit))
            {
                m_lisUnits.Add(unit);
            }
            int cost = 0;
            foreach (var u in m_lisUnits)
            {
                cost += u.Cost;
            }
            Cost = cost;
            bool w = cost < BlockCost;
            if (w != walkable)
            {
                walkable = w;
                Owner.UpdateLinksAround(this);
            }
        }
    }
}
