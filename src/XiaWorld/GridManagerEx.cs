/*
 * Keeps one reference per grid cell in an array indexed by cell key. Reads of out-of-range keys
 * return the given default, and writes to them are ignored.
 */
using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>One datum a grid cell, sized from GridMgr when made.</summary>
    public class GridManagerEx<T> where T : class
    {
        /// <summary>
        /// Sized from GridMgr when the instance is built, so the grid must exist then; a later
        /// change in grid size is not followed.
        /// </summary>
        T[] m_arrData = new T[GridMgr.Inst.GridCount];

        bool InRange(int key)
        {
            return key >= 0 && key < m_arrData.Length;
        }

        /// <summary>
        /// A null cell and an out-of-range key both give def.
        /// </summary>
        public T GetGridData(int key, T def = null)
        {
            return InRange(key) && m_arrData[key] != null ? m_arrData[key] : def;
        }

        public T GetGridData(int x, int y)
        {
            return GetGridData(GridMgr.Inst.P2Key(x, y, false));
        }

        public void SetGridData(int key, T data)
        {
            if (InRange(key))
            {
                m_arrData[key] = data;
            }
        }

        public bool IsVaild(int key)
        {
            // A key counts only when GridMgr accepts it and it also falls inside this array.
            return GridMgr.Inst.KeyVaild(key) && InRange(key);
        }

        public List<int> GetExistDataKeys()
        {
            // Keys come out in ascending order.
            var rs = new List<int>();
            for (int i = 0; i < m_arrData.Length; i++)
            {
                if (m_arrData[i] != null)
                {
                    rs.Add(i);
                }
            }
            return rs;
        }
    }
}
