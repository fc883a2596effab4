/*
 * MapEffectSourceData is a map effect source at one grid key whose strength reaches a radius r,
 * falling off geometrically past failr.
 */
using UnityEngine;

namespace XiaWorld
{
    public class MapEffectSourceData
    {
        public int key;
        public g_emMapEffectKind kind;
        public float value;
        public float failing;
        public int r = 0;
        public int realR = 0;
        public int failr = 1;

        /// <summary>
        /// With value 10, failing 0.5, failr 1 and r 3, a target 3 cells away gives 10 × 0.5² =
        /// 2.5. A target more than 3 cells away gives 0.
        /// </summary>
        public float GetValue(int tkey)
        {
            var dis = GridMgr.Inst.sqrDistance(key, tkey);
            if (dis > r * r)
                return 0;
            if (dis >= failr * failr)
                return value * Mathf.Pow(failing, Mathf.Sqrt(dis) - failr);
            return value;
        }
    }
}
