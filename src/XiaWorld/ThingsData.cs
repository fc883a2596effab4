using System;
using System.Collections.Generic;
using System.Linq;

namespace XiaWorld
{
    /// <summary>
    /// The map's index of the things on the ground: by grid key and by kind. Things call AddThing
    /// when they are put on a cell and RemoveThing (with the key they are on) before they leave
    /// it; a thing that covers several cells is added once a cell.
    /// </summary>
    public class ThingsData
    {
        Dictionary<int, List<Thing>> m_mapGrid = new Dictionary<int, List<Thing>>();
        Dictionary<g_emThingType, List<Thing>> m_mapType = new Dictionary<g_emThingType, List<Thing>>();
        // How many cells each thing is on, so it stays in its kind's list until its last cell.
        Dictionary<Thing, int> m_mapCells = new Dictionary<Thing, int>();

        static Map map => World.Instance.map;

        public void Init(int w, int h)
        {
            m_mapGrid.Clear();
            m_mapType.Clear();
            m_mapCells.Clear();
        }

        public void AddThing(Thing t, int key)
        {
            if (t == null || !GridMgr.Inst.KeyVaild(key))
            {
                return;
            }
            if (!m_mapGrid.TryGetValue(key, out var lis))
            {
                lis = new List<Thing>(2);
                m_mapGrid[key] = lis;
            }
            if (lis.Contains(t))
            {
                return;
            }
            lis.Add(t);
            m_mapCells.TryGetValue(t, out int c);
            m_mapCells[t] = c + 1;
            if (c == 0)
            {
                GetThings(t.ThingType).Add(t);
            }
        }

        public void RemoveThing(Thing t, int key)
        {
            if (t == null || !m_mapGrid.TryGetValue(key, out var lis) || !lis.Remove(t))
            {
                return;
            }
            if (lis.Count == 0)
            {
                m_mapGrid.Remove(key);
            }
            if (--m_mapCells[t] == 0)
            {
                m_mapCells.Remove(t);
                GetThings(t.ThingType).Remove(t);
            }
        }

        /// <summary>The live list of one kind of thing on the map; don't change it.</summary>
        public List<Thing> GetThings(g_emThingType type)
        {
            if (!m_mapType.TryGetValue(type, out var lis))
            {
                lis = new List<Thing>();
                m_mapType[type] = lis;
            }
            return lis;
        }

        /// <summary>The live list of the things on a cell, or null when there are none.</summary>
        public List<Thing> GetThingsAtGrid(int key)
        {
            m_mapGrid.TryGetValue(key, out var lis);
            return lis;
        }

        public Thing GetThingAtGrid(int key, g_emThingType type)
        {
            if (m_mapGrid.TryGetValue(key, out var lis))
            {
                foreach (var t in lis)
                {
                    if (t.ThingType == type)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public ItemThing GetItemAtGrid(int key)
        {
            return GetThingAtGrid(key, g_emThingType.Item) as ItemThing;
        }

        /// <summary>The NPCs on a cell, or null when there are none.</summary>
        public List<Npc> GetNpcByKey(int key)
        {
            List<Npc> rs = null;
            if (m_mapGrid.TryGetValue(key, out var lis))
            {
                foreach (var t in lis)
                {
                    if (t is Npc npc)
                    {
                        (rs ?? (rs = new List<Npc>())).Add(npc);
                    }
                }
            }
            return rs;
        }

        /// <summary>The player's living NPCs on the map.</summary>
        public List<Npc> GetPlayerActiveNpcs()
        {
            var rs = new List<Npc>();
            foreach (var t in GetThings(g_emThingType.Npc))
            {
                if (t.IsPlayerThing && !t.IsDeath && t.IsValid)
                {
                    rs.Add((Npc)t);
                }
            }
            return rs;
        }

        /// <summary>The nearest cell within r of key that is walkable and holds no building or item; 0 if none.</summary>
        public int GetFreeGird(int key, int r, bool noself = false)
        {
            int rs = 0;
            GridMgr.Inst.DoAroundKey(key, r, (i, k) =>
            {
                if (noself && k == key || !map.CheckGridWalkAble(k) || GetThingAtGrid(k, g_emThingType.Building) != null || GetThingAtGrid(k, g_emThingType.Item) != null)
                {
                    return true;
                }
                rs = k;
                return false;
            });
            return rs;
        }

        /// <summary>
        /// The nearest item not forbidden to npc (reachable by it) or to key (any when both are
        /// missing) within maxdis cells: of the def (null = any), out of the fog, of quality minrate..maxrate, of
        /// the label (null = any), on a storage area when instorage, with free count unless locked,
        /// and passing con.
        /// </summary>
        public ItemThing FindItem(Npc npc, int maxdis, string defname, int key, bool instorage = false, Func<ItemThing, bool> con = null,
            int minrate = 0, int maxrate = 9999, g_emItemLable? lable = null, bool locked = false)
        {
            return Find<ItemThing>(g_emThingType.Item, npc, maxdis, key, t =>
                t.Actable && (defname == null || t.def.Name == defname) && t.Rate >= minrate && t.Rate <= maxrate
                && (lable == null || t.def.Item != null && t.def.Item.Lable == lable.Value)
                && (!instorage || AreaMgr.Instance.CheckArea(t.Key, "Storage") != null)
                && (locked || t.FreeCount > 0) && (con == null || con(t)));
        }

        /// <summary>The nearest working building that has the tag (or is the def of that name), as FindItem.</summary>
        public BuildingThing FindBuilding(Npc npc, int maxdis, string tag, int key, bool locked = false, Func<BuildingThing, bool> con = null)
        {
            return Find<BuildingThing>(g_emThingType.Building, npc, maxdis, key, b =>
                b.BuildingState == g_emBuildingState.Working && (tag == null || b.def.Name == tag || b.TagData.CheckTag(tag) > 0)
                && (locked || b.Lock.FreeCount > 0) && (con == null || con(b)));
        }

        T Find<T>(g_emThingType type, Npc npc, int maxdis, int key, Func<T, bool> con) where T : Thing
        {
            int center = npc != null ? npc.Key : key;
            var cands = new List<KeyValuePair<int, T>>();
            foreach (var t in GetThings(type))
            {
                if (!(t is T tt) || !t.IsValid || t.IsHide || t.InDark || !con(tt))
                {
                    continue;
                }
                int dis = GridMgr.Inst.KeyVaild(center) ? GridMgr.Inst.sqrDistance(center, t.Key) : 0;
                if (dis <= maxdis * maxdis)
                {
                    cands.Add(new KeyValuePair<int, T>(dis, tt));
                }
            }
            // A stable sort keeps the list order between equal distances, so a seed repeats.
            foreach (var c in cands.OrderBy(c => c.Key))
            {
                if (npc == null || map.CheckPath(npc, c.Value.Key, g_emPathEndMode.Touch, false) > 0)
                {
                    return c.Value;
                }
            }
            return null;
        }

        /// <summary>The fallen school: its NPCs are gone and half its buildings are ruined.</summary>
        public void RandomKillSchool()
        {
            foreach (var npc in GetPlayerActiveNpcs())
            {
                ThingMgr.Instance.RemoveThing(npc);
            }
            foreach (var b in GetThings(g_emThingType.Building).ToArray())
            {
                if (World.RandomRate(0.5f))
                {
                    ThingMgr.Instance.RemoveThing(b);
                }
            }
        }
    }
}
