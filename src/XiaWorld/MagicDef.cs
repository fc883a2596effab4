using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>A magic (神通), Settings/Practice/Magics.xml; Param2 its number (ClosedDoor: years of life spent a second of seclusion).</summary>
    public class MagicDef
    {
        [XmlAttribute]
        public string Name;

        public string DisplayName;

        public float Param2;
    }
}
