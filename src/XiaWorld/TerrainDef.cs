using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// A ground kind (Settings/Map/Terrains.xml). Compared by reference: TerrainMgr keeps one of
    /// each. Abstract ones are not set on the map (TerrainMineHelper).
    /// </summary>
    public class TerrainDef
    {
        [XmlAttribute]
        public string Name;

        public bool Abstract;

        public g_emTerrainType TerrainType;

        public bool IsWater;

        public float Fertility;

        /// <summary>Walk cost; 100 or more is not walkable.</summary>
        public int PathCost = 1;

        /// <summary>Ling the ground soaks up as it flows over it.</summary>
        public float Attenuation;

        /// <summary>Mask of what can be sown on it (ThingDef.PlantData.SowPlaceKind).</summary>
        public int SowPlace;

        /// <summary>Tags like "Soil,Water" (TagData.AddTags); plants match them with SowPlaceTag.</summary>
        public string Tags;

        [XmlIgnore]
        public TagData TagData = new TagData();

        public bool CheckVaild(int sowPlaceKind)
        {
            return (SowPlace & sowPlaceKind) != 0;
        }
    }
}
