using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using XiaWorld.Fight;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// The npc tables (Settings/Npc/: races, traits, moods, body parts, backstories,
    /// experiences, the remembered people one may meet again, name lists), putting an npc on a
    /// map (AddNpc), and the hot points: how much each npc the story looks at weighs (saved).
    /// </summary>
    public class NpcMgr : IManagerModule
    {
        /// <summary>A person who comes again (Settings/Npc/Reincarnates.xml), drawn only if Random.</summary>
        public class ReincarnateData
        {
            [XmlAttribute] public string Name;
            public int ID;
            public string LastName;
            public string FristName;
            public g_emNpcSex Sex;
            public string Race;
            public int GongStateLevel;
            public string Gong;
            public bool Random;
        }

        public class NameList
        {
            [XmlAttribute] public string Name;
            [XmlArrayItem("li")] public List<string> Values;
        }

        /// <summary>The traits: by name, or one at random.</summary>
        public class NpcFeatureMgr
        {
            public DefDict<NpcFeatureDef> Defs;

            public NpcFeatureDef GetDef(string name)
            {
                return Defs.GetDef(name);
            }

            public NpcFeatureDef GetRandomFeature()
            {
                var l = new List<NpcFeatureDef>(Defs.Values);
                return l.Count > 0 ? l[World.RandomRange(0, l.Count)] : null;
            }
        }

        public static NpcMgr Instance { get; private set; }

        public NpcFeatureMgr FeatureMgr = new NpcFeatureMgr();
        public List<NpcBodyData.BodyPartDef> BodyParts;
        public List<NpcStoryDef> Stories;
        public List<ReincarnateData> Reincarnates;
        DefDict<NpcRaceDef> m_Races;
        DefDict<NpcMoodData.MoodDef> m_Moods;
        DefDict<NpcExperienceMgr.ExperienceDef> m_Experiences;
        DefDict<NameList> m_Names;
        public Dictionary<int, int> HotPoints = new Dictionary<int, int>();

        public override void Init()
        {
            Instance = this;
            m_Races = NpcRaceDef.LoadDefs();
            FeatureMgr.Defs = NpcFeatureDef.LoadDefs();
            m_Moods = DefFile.LoadDict<NpcMoodData.MoodDef>("Moods", "Mood", "Settings/Npc/Moods.xml");
            m_Experiences = DefFile.LoadDict<NpcExperienceMgr.ExperienceDef>("Experiences", "Experience", "Settings/Npc/Experiences.xml");
            m_Names = DefFile.LoadDict<NameList>("Names", "Name", "Settings/Npc/Names.xml");
            BodyParts = new List<NpcBodyData.BodyPartDef>(DefFile.LoadDict<NpcBodyData.BodyPartDef>("BodyParts", "Part", "Settings/Npc/BodyParts.xml").Values);
            Stories = new List<NpcStoryDef>(DefFile.LoadDict<NpcStoryDef>("Stories", "Story", "Settings/Npc/Stories.xml").Values);
            Reincarnates = new List<ReincarnateData>(DefFile.LoadDict<ReincarnateData>("Reincarnates", "Reincarnate", "Settings/Npc/Reincarnates.xml").Values);
        }

        public override void Destroy()
        {
            HotPoints.Clear();
            Instance = null;
        }

        /// <summary>A race by its name, or the race of the npc thing def of that name.</summary>
        public NpcRaceDef GetRaceDef(string name)
        {
            var r = m_Races.GetDef(name);
            if (r == null && name != null)
            {
                var def = ThingMgr.Instance.GetDef(g_emThingType.Npc, name);
                if (def != null && def.Npc != null)
                    r = m_Races.GetDef(def.Npc.Race);
            }
            return r;
        }

        public NpcMoodData.MoodDef GetMoodDef(string name)
        {
            return m_Moods.GetDef(name);
        }

        public NpcExperienceMgr.ExperienceDef GetExperienceDef(string name)
        {
            return m_Experiences.GetDef(name);
        }

        public NpcStoryDef GetStoryDef(string name)
        {
            return Stories.Find(s => s.Name == name);
        }

        public List<string> GetNames(string kind)
        {
            var l = m_Names.GetDef(kind);
            return l != null && l.Values != null ? l.Values : new List<string> { "无名" };
        }

        public ReincarnateData GetReincarnateData(int id)
        {
            return Reincarnates.Find(r => r.ID == id);
        }

        /// <summary>A person who may come again; notsee: only one the world has not met yet. Null when none.</summary>
        public ReincarnateData RandomReincarnateData(bool notsee = false)
        {
            var l = Reincarnates.FindAll(r => r.Random && !(notsee && World.Instance != null && World.Instance.CheckReincarnateSee(r.ID)));
            return l.Count > 0 ? l[World.RandomRange(0, l.Count)] : null;
        }

        /// <summary>Puts a made npc (NpcRandomMechine) on the map at key in camp; player npcs take the map's global modifiers.</summary>
        public void AddNpc(Npc npc, int key, Map map, g_emFightCamp camp)
        {
            if (npc == null)
                return;
            npc.map = map;
            if (npc.ID == 0)
                ThingMgr.Instance.AddThing(npc, npc.def, map);
            // what it carries was made off the map: it belongs to this map now
            npc.Bag.m_lisItems.ForEach(it => it.map = map);
            foreach (var c in npc.Equip.Cells.Keys)
                npc.Equip.GetItems(c).ForEach(it => it.map = map);
            npc.SetCamp(camp);
            if (key > 0)
                npc.SetPostion(key);
            if (camp == g_emFightCamp.Player && map != null)
                map.ApplyGlobleModifier(npc);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, npc);
        }

        public void AddNpcHotPoint(int id, int v)
        {
            HotPoints.TryGetValue(id, out int old);
            HotPoints[id] = old + v;
        }

        public override void Save(SL_GAME data)
        {
            data.NpcHotPoints = new Dictionary<int, int>(HotPoints);
        }

        public override IEnumerator Load(SL_GAME data)
        {
            HotPoints = data.NpcHotPoints ?? new Dictionary<int, int>();
            yield break;
        }
    }
}
