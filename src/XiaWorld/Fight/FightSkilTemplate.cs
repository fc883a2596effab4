using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace XiaWorld.Fight
{
    /// <summary>
    /// The fight skill defs, read from Settings/Fight/FightSkills.xml by name.
    /// </summary>
    public class FightSkilTemplate : IManagerModule
    {
        [XmlRoot("FightSkills")]
        public class FightSkillDefs
        {
            [XmlArray("List")]
            [XmlArrayItem("Skill")]
            public List<FightSkillDef> Defs;
        }

        private Dictionary<string, FightSkillDef> m_mapDefs = new Dictionary<string, FightSkillDef>();

        public override void Init()
        {
            m_mapDefs.Clear();
            try
            {
                string content = GFileUtil.ReadTXT("Settings/Fight/FightSkills.xml", false);
                var defs = (FightSkillDefs)new XmlSerializer(typeof(FightSkillDefs)).Deserialize(new StringReader(content));
                foreach (var def in defs.Defs)
                {
                    m_mapDefs[def.Name] = def;
                }
            }
            catch (System.Exception ex)
            {
                KLog.Err(ex.ToString());
            }
        }

        public FightSkillDef GetDef(string name)
        {
            FightSkillDef def = null;
            if (name != null)
            {
                m_mapDefs.TryGetValue(name, out def);
            }
            return def;
        }

        public override void Destroy()
        {
            m_mapDefs.Clear();
        }
    }
}
