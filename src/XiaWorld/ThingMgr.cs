using System.Collections;
using System.Collections.Generic;
using XiaWorld.Fight;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// The thing defs (Settings/Things, see ThingDefs) and every thing of the game by ID and by
    /// kind. AddThing gives a new thing its ID and def and puts it on its map; RemoveThing takes
    /// it out. Step and Render drive every thing; Save / Load keep them all in SL_GAME.Thing and
    /// AfterLoad puts them back on the world's map.
    /// </summary>
    public class ThingMgr : IManagerModule
    {
        public class SaveData
        {
            public int MaxID;
            public List<Thing> Things;
        }

        public static ThingMgr Instance { get; private set; }

        Dictionary<g_emThingType, Dictionary<string, ThingDef>> m_mapDefs;
        Dictionary<int, Thing> m_mapThings = new Dictionary<int, Thing>();
        Dictionary<g_emThingType, List<Thing>> m_mapThingList = new Dictionary<g_emThingType, List<Thing>>();
        List<Thing> m_lisStep = new List<Thing>();
        int m_nMaxID;

        public override void Init()
        {
            Instance = this;
            m_mapDefs = ThingDefs.LoadAll();
        }

        public override void Destroy()
        {
            foreach (var t in m_mapThings.Values)
            {
                if (t.View != null && t.View.HUD != null)
                    t.View.HUD.Dispose();
            }
            m_mapThings.Clear();
            m_mapThingList.Clear();
            Instance = null;
        }

        #region defs
        public ThingDef GetDef(g_emThingType type, string name)
        {
            if (name != null && m_mapDefs.TryGetValue(type, out var table) && table.TryGetValue(name, out var def))
                return def;
            return null;
        }

        public IEnumerable<ThingDef> GetDefs(g_emThingType type)
        {
            return m_mapDefs.TryGetValue(type, out var table) ? table.Values : (IEnumerable<ThingDef>)new ThingDef[0];
        }

        /// <summary>A random item def of the label with a Rate in [min, max]; null when there is none.</summary>
        public string RandomItemDefname(g_emItemLable lable, int min, int max)
        {
            var rs = new List<string>();
            foreach (var def in GetDefs(g_emThingType.Item))
            {
                if (def.Item != null && def.Item.Lable == lable && def.Rate >= min && def.Rate <= max)
                    rs.Add(def.Name);
            }
            return rs.Count > 0 ? rs[World.RandomRange(0, rs.Count)] : null;
        }
        #endregion

        #region things
        public Thing FindThingByID(int id)
        {
            return m_mapThings.TryGetValue(id, out var t) ? t : null;
        }

        /// <summary>The live list of every thing of a kind (on a map or not), or null when there is none.</summary>
        public List<Thing> GetThingList(g_emThingType type)
        {
            return m_mapThingList.TryGetValue(type, out var lis) ? lis : null;
        }

        /// <summary>Registers a new thing (ID, def, map) and puts it at key (0 = not on the ground).</summary>
        public T AddThing<T>(T t, ThingDef def, Map map, int key = 0) where T : Thing
        {
            t.ID = ++m_nMaxID;
            t.Init(def, map);
            Register(t);
            if (key > 0)
                t.SetPostion(key);
            return t;
        }

        void Register(Thing t)
        {
            m_mapThings[t.ID] = t;
            if (!m_mapThingList.TryGetValue(t.ThingType, out var lis))
                m_mapThingList[t.ThingType] = lis = new List<Thing>();
            lis.Add(t);
        }

        /// <summary>The def, or null with an error logged.</summary>
        ThingDef NeedDef(g_emThingType type, string name)
        {
            var def = GetDef(type, name);
            if (def == null)
                KLog.Err("No " + type + " def " + name);
            return def;
        }

        public ItemThing AddItemThing(int key, string name, Map map, int count = 1, bool needclick = false, string stuff = null)
        {
            var def = NeedDef(g_emThingType.Item, name);
            if (def == null)
                return null;
            var item = new ItemThing { StuffName = stuff, NeedClick = needclick };
            AddThing(item, def, map);
            item.ChangeCount(count);
            if (key > 0)
                item.SetPostion(key);
            return item;
        }

        public PlantThing AddPlantThing(int key, string name, Map map)
        {
            var def = NeedDef(g_emThingType.Plant, name);
            return def == null ? null : AddThing(new PlantThing(), def, map, key);
        }

        /// <summary>A player's building at key: a blueprint to build, or finished at once (built or QuickBuild).</summary>
        public BuildingThing AddBuilding(int key, string name, Map map, string stuff = null, bool built = false)
        {
            var def = NeedDef(g_emThingType.Building, name);
            if (def == null)
                return null;
            var b = AddThing(new BuildingThing { StuffName = stuff, Camp = g_emFightCamp.Player }, def, map, key);
            if (built || (GameMain.Instance != null && GameMain.Instance.QuickBuild))
                b.FinishBuild();
            return b;
        }

        /// <summary>The space of an area at key (its storage cell).</summary>
        public SpaceThing AddSpaceThing(int key, AreaBase area, Map map)
        {
            return AddThing(new SpaceThing { ParentArea = area, AreaID = area.ID }, null, map, key);
        }

        /// <summary>A new npc of the def name, put at key on map in camp.</summary>
        public Npc AddNpc(string name, int key, Map map, g_emFightCamp camp)
        {
            var npc = NpcRandomMechine.RandomNpc(name);
            NpcMgr.Instance.AddNpc(npc, key, map, camp);
            return npc;
        }

        /// <summary>
        /// A fighter of the race for a raid (not placed): a random npc, its gong grade, plevel extra
        /// levels of practice, add = its part of extra power, and equipment by richness.
        /// </summary>
        public Npc CallNpc(string race, g_emNpcRichLable lable, int grade, int plevel, float add)
        {
            var npc = NpcRandomMechine.RandomNpc(race);
            npc.PropertyMgr.Practice.SetGrade(grade, plevel, add);
            EquptNpc(npc, grade, lable);
            return npc;
        }

        /// <summary>
        /// Gear for an npc by level and richness: a weapon of Rate up to level (if weapon), ling
        /// stones in its bag by richness (if money).
        /// </summary>
        public void EquptNpc(Npc npc, int level, g_emNpcRichLable lable, bool weapon = true, bool money = true)
        {
            if (weapon)
            {
                var name = RandomItemDefname(g_emItemLable.Weapon, 0, level);
                if (name != null)
                    npc.Equip.EquipItem(ItemRandomMachine.RandomItem(name, null, 0, level, -1f));
            }
            int rich = (int)lable;
            if (money && rich > 0 && GetDef(g_emThingType.Item, "Item_LingStone") != null)
                npc.Bag.AddItem(AddItemThing(0, "Item_LingStone", npc.map, rich * World.RandomRange(1, 4)));
        }

        /// <summary>Takes a thing out of the game: drop = what it holds goes to the ground; notify = the UI hears of it.</summary>
        public void RemoveThing(Thing t, bool drop = true, bool notify = true)
        {
            if (t == null || !m_mapThings.ContainsKey(t.ID))
                return;
            if (drop && t.Bag != null)
                t.Bag.DropAll();
            if (t is ItemThing item && item.InBag > 0)
                FindThingByID(item.InBag)?.Bag.RemoveItem(item);
            t.OnRemove();
            m_mapThings.Remove(t.ID);
            GetThingList(t.ThingType)?.Remove(t);
            if (notify)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, t);
        }
        #endregion

        public override void Step(float dt)
        {
            m_lisStep.Clear();
            m_lisStep.AddRange(m_mapThings.Values);
            foreach (var t in m_lisStep)
            {
                if (t.IsValid)
                    t.Step(dt);
            }
        }

        public void Render(float dt)
        {
            foreach (var t in m_mapThings.Values)
                t.Render(dt);
        }

        #region save
        public override void Save(SL_GAME data)
        {
            data.Thing = new SaveData { MaxID = m_nMaxID, Things = new List<Thing>(m_mapThings.Values) };
        }

        public override IEnumerator Load(SL_GAME data)
        {
            m_mapThings.Clear();
            m_mapThingList.Clear();
            if (data.Thing == null)
                yield break;
            m_nMaxID = data.Thing.MaxID;
            foreach (var t in data.Thing.Things)
                Register(t);
        }

        /// <summary>Defs, map, views, bags and owners back for every thing loaded.</summary>
        public override void AfterLoad(SL_GAME data)
        {
            var map = World.Instance.map;
            foreach (var t in m_mapThings.Values)
            {
                t.Init(t is SpaceThing ? null : GetDef(t.ThingType, t.DefName), map);
                if (t is SpaceThing s)
                    s.ParentArea = AreaMgr.Instance.FindAreaByID(s.AreaID);
            }
            foreach (var t in m_mapThings.Values)
            {
                if (t.AtG)
                    t.SetPostion(t.Key);
                if (t is ItemThing item && item.InBag > 0)
                    FindThingByID(item.InBag)?.Bag.m_lisItems.Add(item);
                if (t is Npc npc)
                {
                    npc.Bed?.Owners.Add(npc);
                    npc.PracticePlace?.Owners.Add(npc);
                }
            }
        }
        #endregion
    }
}
