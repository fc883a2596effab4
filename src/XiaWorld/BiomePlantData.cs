using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// A biome plant: Random = each cell seeds with a chance of Param per mille (ling counts when
    /// LoveLing is not 0); Cluster = Param cluster centres.
    /// </summary>
    public class BiomePlantData
    {
        [XmlAttribute]
        public string PlantName;

        [XmlAttribute]
        public g_emBiomePlaceType Type;

        [XmlAttribute]
        public float Param;

        [XmlAttribute]
        public int LoveLing;
    }
}
