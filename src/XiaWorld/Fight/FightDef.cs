using System.Collections.Generic;
using System.Xml.Serialization;

namespace XiaWorld.Fight
{
    /// <summary>
    /// Settings/Fight/FightDef.xml: the damage packs of fabao hits, skill hits and each element.
    /// </summary>
    public class FightDef
    {
        public class Damages
        {
            [XmlArrayItem("li")]
            public List<NpcDamagePackUnit> FaBao, Skill, Jin, Mu, Shui, Huo, Tu;
        }

        public Damages FightDamages;
    }
}
