using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// A trait (Settings/Npc/Features.xml: Features/List/Feature); Modifier is the modifier the
    /// trait gives. LoadDefs gives the table (NpcMgr's FeatureMgr draws from it).
    /// </summary>
    public class NpcFeatureDef
    {
        [XmlAttribute]
        public string Name;

        public string DisplayName;

        public string Modifier;

        public static DefDict<NpcFeatureDef> LoadDefs()
        {
            return DefFile.LoadDict<NpcFeatureDef>("Features", "Feature", "Settings/Npc/Features.xml");
        }
    }
}
