using System.Collections.Generic;
using System.Xml.Serialization;
using XiaWorld;

/// <summary>
/// A biome (Settings/Map/Biomes.xml: Biomes/List/Biome): what MapMaker puts on the map (plants,
/// animals, ore swaps), the begin items, and the plants farm areas may choose.
/// </summary>
public class BiomeDef
{
    [XmlAttribute]
    public string Name;

    [XmlArrayItem("li")]
    public List<BiomePlantData> Plants;

    [XmlArrayItem("li")]
    public List<AnimalData> Animals;

    [XmlArrayItem("li")]
    public List<BiomeSpecialData> Specials;

    /// <summary>Dropped at the born centre of a new map (Count 0 = one full stack).</summary>
    [XmlArrayItem("li")]
    public List<ItemGroup> BeginItem;

    /// <summary>Dropped at each new-born worker.</summary>
    [XmlArrayItem("li")]
    public List<ItemGroup> BeginItem2;

    [XmlArrayItem("li")]
    public List<string> PlantAble;

    [XmlArrayItem("li")]
    public List<string> DisciplePlantAble;

    /// <summary>Count (times the map's size scale) of AnimalName, on the Terrains named (null = any ground), in clusters.</summary>
    public class AnimalData
    {
        [XmlAttribute]
        public string AnimalName;

        [XmlAttribute]
        public int Count;

        [XmlArrayItem("li")]
        public List<string> Terrains;

        [XmlAttribute]
        public int ClusterRadius;

        [XmlAttribute]
        public int ClusterCount;
    }
}
