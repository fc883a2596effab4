using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>An ore swap: mine Name replaces cells of mine Source (Replace: Param cells; RandomReplace: Param per mille of them).</summary>
    public class BiomeSpecialData
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Source;

        [XmlAttribute]
        public g_emBiomePlaceType Type;

        [XmlAttribute]
        public int Param;
    }
}
