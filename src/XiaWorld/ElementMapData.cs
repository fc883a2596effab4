/*
 * Counts, per tile, how many times each of five element kinds has been set, and turns the counts
 * into a bit mask. SetElement and RemoveElement adjust the counter at index kind - 1. GetElement
 * sets bit kind for each counter above zero, and CheckElement tests that bit in a mask from
 * GetElement.
 */
using UnityEngine;

namespace XiaWorld
{
    public class ElementMapData
    {
        public class FoulsData
        {
            public int[] Fouls = new int[5];
        }

        private GridManagerEx<FoulsData> m_cFouls;

        private Map map => World.Instance.map;

        public ElementMapData(int size)
        {
            m_cFouls = new GridManagerEx<FoulsData>();
        }

        public void SetElement(int key, g_emElementKind kind)
        {
            FoulsData foulsData = m_cFouls.GetGridData(key, null);
            if (foulsData == null)
            {
                foulsData = new FoulsData();
                m_cFouls.SetGridData(key, foulsData);
            }
            // kind must be 1 to 5 to index one of the five counters.
            foulsData.Fouls[(int)(kind - 1)]++;
        }

        public void RemoveElement(int key, g_emElementKind kind)
        {
            FoulsData foulsData = m_cFouls.GetGridData(key, null);
            if (foulsData!= null)
            {
                foulsData.Fouls[(int)(kind - 1)]--;
            }
        }

        public int GetElement(int key)
        {
            FoulsData foulsData = m_cFouls.GetGridData(key, null);
            if (foulsData == null)
            {
                return 0;
            }
            int mask = 0;
            for (int i = 0; i < foulsData.Fouls.Length; i++)
            {
                if (foulsData.Fouls[i]>0)
                {
                    // Index i holds kind i + 1, so the bit position equals the kind. Example: a
                    // count of 2 at index 0 and 1 at index 2 give mask 2 | 8 = 10.
                    mask |= (1 << (i+1));
                }
            }
            return mask;
        }

        public bool CheckElement(int value, g_emElementKind kind)
        {
            return (value & (1 << (int)kind)) > 0;
        }
    }
}
