using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>An area kind (Settings/Map/Areas.xml): the class made for it and its flags.</summary>
    public class AreaDef
    {
        [XmlAttribute]
        public string Name;
        public string DisplayName;
        /// <summary>AreaStorage, AreaPlant, AreaRoom, or empty for a plain AreaBase.</summary>
        public string Kind;
        /// <summary>Above 0 when items are kept on it.</summary>
        public int IsStorage;
        /// <summary>A plant area worked by disciples (it offers DisciplePlantAble).</summary>
        public bool IsDisciple;
    }
}
