using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>
    /// Reachability cache of a map's walk grid (the fog one or the plain one): the walkable cells
    /// carry the number of their connected region, so two cells reach each other when they carry
    /// the same number. Clear marks it stale; it is rebuilt at the next Step or query.
    /// </summary>
    public class MapTouchCache
    {
        readonly int m_iSize;
        readonly bool m_bFog;
        readonly int[] m_arrRegion;
        bool m_bDirty = true;

        public MapTouchCache(int size, bool fog)
        {
            m_iSize = size;
            m_bFog = fog;
            m_arrRegion = new int[size * size];
        }

        public void Clear()
        {
            m_bDirty = true;
        }

        public void Step(float dt)
        {
            if (m_bDirty)
            {
                Build();
            }
        }

        public bool CheckPathable(int okey, int tkey)
        {
            if (okey < 0 || tkey < 0 || okey >= m_arrRegion.Length || tkey >= m_arrRegion.Length)
            {
                return false;
            }
            if (m_bDirty)
            {
                Build();
            }
            return m_arrRegion[okey] != 0 && m_arrRegion[okey] == m_arrRegion[tkey];
        }

        bool Walkable(Map map, int key)
        {
            return m_bFog ? map.CheckDatakeyWalkAbleFog(key) : map.CheckDatakeyWalkAble(key);
        }

        // Diagonal steps need both side cells walkable, so side neighbours give the same regions.
        void Build()
        {
            var map = World.Instance?.map;
            if (map == null)
            {
                return;
            }
            m_bDirty = false;
            System.Array.Clear(m_arrRegion, 0, m_arrRegion.Length);
            var queue = new Queue<int>();
            int region = 0;
            for (int i = 0; i < m_arrRegion.Length; i++)
            {
                if (m_arrRegion[i] != 0 || !Walkable(map, i))
                {
                    continue;
                }
                m_arrRegion[i] = ++region;
                queue.Enqueue(i);
                while (queue.Count > 0)
                {
                    int k = queue.Dequeue();
                    int x = k % m_iSize, y = k / m_iSize;
                    if (x > 0) Visit(map, k - 1, region, queue);
                    if (x < m_iSize - 1) Visit(map, k + 1, region, queue);
                    if (y > 0) Visit(map, k - m_iSize, region, queue);
                    if (y < m_iSize - 1) Visit(map, k + m_iSize, region, queue);
                }
            }
        }

        void Visit(Map map, int k, int region, Queue<int> queue)
        {
            if (m_arrRegion[k] == 0 && Walkable(map, k))
            {
                m_arrRegion[k] = region;
                queue.Enqueue(k);
            }
        }
    }
}
