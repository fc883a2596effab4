using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>A node of the insight tree (Settings/Practice/SkillTree.xml); learning it gives the system esoterica Esoteriac.</summary>
    public class NpcSkillTreeDef
    {
        [XmlAttribute]
        public string Name;

        public string Esoteriac;
    }
}
