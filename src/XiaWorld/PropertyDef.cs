using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>An npc property (Settings/Npc/Properties.xml): its shown name and its value before modifiers.</summary>
    public class PropertyDef
    {
        [XmlAttribute]
        public string Name;

        public string DisplayName;

        public float BaseValue;
    }
}
