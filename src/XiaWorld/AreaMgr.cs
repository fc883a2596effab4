/*
 * The area manager owns every area: a list in creation order, a cell-to-areas index kept by
 * IndexGrid, and the defs loaded in Init. CreateArea builds the subclass named by the def's Kind
 * and gives it the next ID and its first cell; after that, AreaBase calls back into IndexGrid and
 * RemoveArea as its cells change. Step updates rooms and fields every five seconds. Save, Load and
 * AfterLoad write the areas to SL_GAME and, on load, rebuild the index and HUDs and relink each
 * area to the world's map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// Keeps the areas of the map (by ID and by cell) and makes them from the area defs. The Life
    /// area is not saved: Map.AddLifeArea rebuilds it as the things come back.
    /// </summary>
    public class AreaMgr : IManagerModule
    {
        public static AreaMgr Instance { get; private set; }

        /// <summary>The area kind (def name) the player is looking at; its names are shown.</summary>
        public string Showing;

        DefDict<AreaDef> m_mapDefs;
        List<AreaBase> m_lisAreas = new List<AreaBase>();
        /// <summary>
        /// Maps each cell key to the areas covering it; a cell can hold several areas. Entries are
        /// created on demand and are not deleted when they become empty.
        /// </summary>
        Dictionary<int, List<AreaBase>> m_mapGrid = new Dictionary<int, List<AreaBase>>();
        /// <summary>
        /// The highest ID handed out so far.
        /// </summary>
        int m_iNextID;
        /// <summary>
        /// Seconds since the last room and field update.
        /// </summary>
        float m_fRoomTime;

        public override void Init()
        {
            Instance = this;
            m_mapDefs = DefFile.LoadDict<AreaDef>("Areas", "Area", "Settings/Map/Areas.xml");
        }

        public override void Destroy()
        {
            foreach (var a in m_lisAreas)
            {
                if (a.HUD != null)
                {
                    a.HUD.Dispose();
                }
            }
            Instance = null;
        }

        public AreaDef GetDef(string name)
        {
            return m_mapDefs.GetDef(name);
        }

        public AreaBase CreateArea(string name, int key, Map map)
        {
            var def = GetDef(name);
            if (def == null)
            {
                KLog.Err("No area def " + name);
                return null;
            }
            var area = Make(def);
            // Uses pre-increment, so the first area gets ID 1 and IDs are not reused after an area
            // is removed.
            area.ID = ++m_iNextID;
            // The map is set before AddGrid, so it is already available when AddGrid runs the
            // OnAddGrid hook.
            area.map = map;
            m_lisAreas.Add(area);
            area.AddGrid(key);
            ShowHUD(area);
            return area;
        }

        static AreaBase Make(AreaDef def)
        {
            AreaBase area;
            switch (def.Kind)
            {
                case "AreaStorage": area = new AreaStorage(); break;
                case "AreaPlant": area = new AreaPlant(); break;
                case "AreaRoom": area = new AreaRoom(); break;
                // Any unknown Kind falls back to a plain AreaBase.
                default: area = new AreaBase(); break;
            }
            area.def = def;
            area.DefName = def.Name;
            return area;
        }

        internal void IndexGrid(AreaBase area, int key, bool add)
        {
            if (!m_mapGrid.TryGetValue(key, out var lis))
            {
                // Removing an area from a cell that was never indexed does nothing. Adding creates
                // a list with room for one, since a cell usually holds a single area.
                if (!add)
                {
                    return;
                }
                lis = new List<AreaBase>(1);
                m_mapGrid[key] = lis;
            }
            if (add)
            {
                lis.Add(area);
            }
            else
            {
                lis.Remove(area);
            }
        }

        internal void RemoveArea(AreaBase area)
        {
            m_lisAreas.Remove(area);
            if (area.HUD != null)
            {
                area.HUD.Dispose();
            }
        }

        /// <summary>The areas the player lays out (stores and fields) carry their name over them.</summary>
        static void ShowHUD(AreaBase area)
        {
            if (area.def.Kind == "AreaStorage" || area.def.Kind == "AreaPlant")
            {
                area.HUD = Wnd_ThingHUD.Get(null, area);
            }
        }

        /// <summary>The area of that kind (any when name is null) on the cell, or null.</summary>
        public AreaBase CheckArea(int key, string name)
        {
            if (m_mapGrid.TryGetValue(key, out var lis))
            {
                // When several areas share a cell, the first one indexed that matches wins.
                foreach (var a in lis)
                {
                    if (name == null || a.def.Name == name)
                    {
                        return a;
                    }
                }
            }
            return null;
        }

        public bool CheckArea(Func<AreaBase, bool> con)
        {
            return m_lisAreas.Exists(a => con(a));
        }

        public AreaBase FindAreaByID(int id)
        {
            return m_lisAreas.Find(a => a.ID == id);
        }

        /// <summary>
        /// The storage cell nearest to key that takes the item: its store keeps the item's label,
        /// and the cell is empty or holds the same def with room left, not kept for another def.
        /// 0 when there is none.
        /// </summary>
        public int FindStoreKey(ItemThing item, int key)
        {
            // 0 is the not-found result. Because best starts at int.MaxValue, the first qualifying
            // cell is taken, and after that only strictly nearer cells replace it.
            int rs = 0, best = int.MaxValue;
            foreach (var a in m_lisAreas)
            {
                if (!(a is AreaStorage store) || !store.CanStore(item))
                {
                    continue;
                }
                foreach (var k in a.m_lisGrids)
                {
                    int dis = GridMgr.Inst.sqrDistance(key, k);
                    // The distance test comes first. A cell then needs a SpaceThing with a free
                    // lock count, and that SpaceThing must be locked to no def or to the item's
                    // own def.
                    if (dis >= best || !(a.map.Things.GetThingAtGrid(k, g_emThingType.Space) is SpaceThing s)
                        || s.Lock.FreeCount <= 0 || s.LockThingDef != null && s.LockThingDef != item.def)
                    {
                        continue;
                    }
                    var cur = a.map.Things.GetItemAtGrid(k);
                    // Because && binds tighter than ||, this accepts either an empty cell or a
                    // stack of the same def that is not the item itself and is below MaxStack; for
                    // example, with MaxStack 50, a cell already holding 50 is skipped.
                    if (cur == null || cur != item && cur.def == item.def && cur.Count < cur.def.MaxStack)
                    {
                        rs = k;
                        best = dis;
                    }
                }
            }
            return rs;
        }

        /// <summary>The fallen school's stores and fields are gone.</summary>
        public void RandomKillSchool()
        {
            // Loops over a copy because emptying an area removes it from m_lisAreas. Rooms and
            // other kinds of area are left alone.
            foreach (var a in m_lisAreas.ToArray())
            {
                if (a is AreaStorage || a is AreaPlant)
                {
                    a.RemoveAllGrid();
                }
            }
        }

        public override void Step(float dt)
        {
            m_fRoomTime += dt;
            // Accumulates dt and runs once the total reaches 5 seconds, then resets to 0, so any
            // time beyond 5 is dropped; for example, with 0.3-second steps the total reaches 5.1
            // on the 17th step and restarts at 0.
            if (m_fRoomTime < 5f)
            {
                return;
            }
            m_fRoomTime = 0f;
            foreach (var a in m_lisAreas)
            {
                (a as AreaRoom)?.UpdateRoom();
                (a as AreaPlant)?.Sow();
            }
        }

        public override void Save(SL_GAME data)
        {
            // Areas whose def name is Life are left out.
            data.Areas = m_lisAreas.FindAll(a => a.def.Name != "Life");
        }

        public override IEnumerator Load(SL_GAME data)
        {
            if (data.Areas != null)
            {
                foreach (var a in data.Areas)
                {
                    // def is not serialized, so it is looked up again from DefName; Name and the
                    // HUD check both need it.
                    a.def = GetDef(a.DefName);
                    m_lisAreas.Add(a);
                    ShowHUD(a);
                    // Keeps m_iNextID at or above every loaded ID, so new areas do not reuse an
                    // ID.
                    m_iNextID = Math.Max(m_iNextID, a.ID);
                    foreach (var k in a.m_lisGrids)
                    {
                        IndexGrid(a, k, true);
                    }
                }
            }
            yield break;
        }

        public override void AfterLoad(SL_GAME data)
        {
            // Starting the timer at 5 makes the first Step after a load update rooms and fields at
            // once.
            m_fRoomTime = 5f;
            foreach (var a in m_lisAreas)
            {
                // map is not saved, so every area is bound to the current world map.
                a.map = World.Instance.map;
            }
        }
    }
}
