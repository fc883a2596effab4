/*
 * Keeps fire strength per cell key in a dictionary; an absent key means no fire. Step runs once
 * per second of gathered time. It damages everything on each burning cell, works out a strength
 * change for the cell from fuel and rain, and rolls new fires on its four neighbours. All changes
 * are applied through AddFireAtKey after the scan, so the dictionary is never changed while it is
 * enumerated. Saving flattens the dictionary to key and strength pairs.
 */
using System.Collections.Generic;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// Fire on the map: a strength (1 to 3) a burning cell. Each second a fire burns what is on
    /// its cell, grows while it has fuel, dies down without fuel or in the rain, and may catch the
    /// plants and buildings beside it (not with GameMain.NoBurning). Every change of a cell raises
    /// SpreadChange (kind, key, strength).
    /// </summary>
    public class SpreadMapData
    {
        const int MaxFire = 3;

        /// <summary>
        /// Cell key to strength 1..3; cells with no fire are never stored.
        /// </summary>
        Dictionary<int, int> m_mapFire = new Dictionary<int, int>();
        float m_fTime;

        static Map map => World.Instance.map;

        public void Init(int w, int h)
        {
            // Only the fire list is reset.
            m_mapFire.Clear();
        }

        public void GetSaveData(SL_Map data)
        {
            // Written as [key, strength, key, strength, ...].
            data.Fire = new List<int>();
            foreach (var kv in m_mapFire)
            {
                data.Fire.Add(kv.Key);
                data.Fire.Add(kv.Value);
            }
        }

        public void LoadSaveData(SL_Map data)
        {
            // No save data, or no fire list, leaves the current fires as they are.
            if (data?.Fire == null)
            {
                return;
            }
            // An odd trailing entry is ignored. Loaded entries are merged over existing ones
            // without raising SpreadChange.
            for (int i = 0; i + 1 < data.Fire.Count; i += 2)
            {
                m_mapFire[data.Fire[i]] = data.Fire[i + 1];
            }
        }

        public int GetFire(int key)
        {
            // A cell without fire reads 0.
            m_mapFire.TryGetValue(key, out int v);
            return v;
        }

        /// <summary>
        /// Adds v to the cell's fire (a negative v puts it out), kept within 0..3. A new fire
        /// catches only where something burns, unless forced.
        /// </summary>
        public void AddFireAtKey(int key, int v, bool force = false)
        {
            if (!GridMgr.Inst.KeyVaild(key))
            {
                return;
            }
            int old = GetFire(key);
            // Only starting a fire needs fuel; raising or lowering an existing one does not.
            if (old == 0 && !force && !HasFuel(key))
            {
                return;
            }
            // E.g. old 2 with v +3 gives 3; old 1 with v -5 gives 0, which removes the key.
            int nv = System.Math.Max(0, System.Math.Min(MaxFire, old + v));
            // No event fires when nothing changes, including adding to a fire already at 3.
            if (nv == old)
            {
                return;
            }
            if (nv == 0)
            {
                m_mapFire.Remove(key);
            }
            else
            {
                m_mapFire[key] = nv;
            }
            EventMgr.Instance.EventTrigger(g_emEvent.SpreadChange, null, g_emSpreadKind.Fire, key, nv);
        }

        static bool HasFuel(int key)
        {
            // Fuel is any valid, living plant, building or item on the cell.
            var ts = map.Things.GetThingsAtGrid(key);
            if (ts != null)
            {
                foreach (var t in ts)
                {
                    if ((t.ThingType == g_emThingType.Plant || t.ThingType == g_emThingType.Building || t.ThingType == g_emThingType.Item) && t.IsValid && !t.IsDeath)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void Step(float dt)
        {
            m_fTime += dt;
            // With no fire the timer is not reset, so a new fire is processed on the first Step
            // after it appears.
            if (m_fTime < 1f || m_mapFire.Count == 0)
            {
                return;
            }
            m_fTime = 0f;
            float rain = World.Instance.Weather.Rain;
            var change = new List<KeyValuePair<int, int>>();
            foreach (var kv in m_mapFire)
            {
                var ts = map.Things.GetThingsAtGrid(kv.Key);
                if (ts != null)
                {
                    // Iterates a copy, so the things at the cell may change during ReduceDamage
                    // without breaking the loop.
                    foreach (var t in ts.ToArray())
                    {
                        if (t.IsValid && !t.IsDeath)
                        {
                            // Damage is 10 per strength point each second.
                            t.ReduceDamage(10f * kv.Value, null, g_emElementKind.Huo, g_emDamageSource.Fire);
                        }
                    }
                }
                bool fuel = HasFuel(kv.Key);
                // With fuel, a fire below 3 grows by 1 at chance 0.3; without fuel it loses 1.
                // Rain then takes 1 more at a chance equal to rain, so a fire without fuel in the
                // rain can drop by 2.
                int d = fuel ? (kv.Value < MaxFire && World.RandomRate(0.3f) ? 1 : 0) : -1;
                if (rain > 0f && World.RandomRate(rain))
                {
                    d--;
                }
                if (d != 0)
                {
                    change.Add(new KeyValuePair<int, int>(kv.Key, d));
                }
                // NoBurning only stops spreading; the burning cell still changes.
                if (GameMain.Instance.NoBurning)
                {
                    continue;
                }
                foreach (var n in GridMgr.Inst.GetFourWay(kv.Key))
                {
                    // The chance per neighbour is 0.1 times strength, so 0.3 at strength 3. Only
                    // cells without fire that hold a plant or building qualify.
                    if (!m_mapFire.ContainsKey(n) && World.RandomRate(0.1f * kv.Value) && (map.Things.GetThingAtGrid(n, g_emThingType.Plant) != null || map.Things.GetThingAtGrid(n, g_emThingType.Building) != null))
                    {
                        change.Add(new KeyValuePair<int, int>(n, 1));
                    }
                }
            }
            foreach (var c in change)
            {
                // Several entries for one key add up in order, and a neighbour's new fire still
                // needs fuel at this moment because force is false.
                AddFireAtKey(c.Key, c.Value);
            }
        }
    }
}
