using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// Experiences (Settings/Npc/Experiences.xml) an npc brings from its past (PropertyMgr.
    /// ExperienceList): when the player's game begins each one gives its modifier, mood and
    /// base-stat change.
    /// </summary>
    public static class NpcExperienceMgr
    {
        public class ExperienceDef
        {
            [XmlAttribute] public string Name;
            public string Desc;
            public string Modifier;
            public string Mood;
            public g_emNpcBasePropertyType Base;
            public float BaseAdd;
        }

        public static void DoExperience(Npc npc, string name)
        {
            ExperienceDef e = NpcMgr.Instance.GetExperienceDef(name);
            if (e == null)
            {
                KLog.Err("Experience not found: " + name);
                return;
            }
            if (!string.IsNullOrEmpty(e.Modifier))
                npc.AddModifier(e.Modifier, 1f, false);
            if (!string.IsNullOrEmpty(e.Mood))
                npc.AddMood(e.Mood);
            if (e.BaseAdd != 0f)
                npc.PropertyMgr.BaseData.AddAddion(e.Base, e.BaseAdd);
        }
    }
}
