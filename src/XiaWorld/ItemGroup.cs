using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>A number of one item (of a stuff): begin items, costs, drops.</summary>
    public class ItemGroup
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Stuff;

        [XmlAttribute]
        public int Count;
    }
}
