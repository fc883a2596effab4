/*
 * Loads the terrain definitions at Init, fills each one's tag data from its Tags, and returns defs
 * by name.
 */
namespace XiaWorld
{
    /// <summary>The terrain defs (Settings/Map/Terrains.xml: Terrains/List/Terrain).</summary>
    public class TerrainMgr : IManagerModule
    {
        public static TerrainMgr Instance { get; private set; }

        DefDict<TerrainDef> m_mapDefs;

        public override void Init()
        {
            Instance = this;
            m_mapDefs = DefFile.LoadDict<TerrainDef>("Terrains", "Terrain", "Settings/Map/Terrains.xml");
            // Each def's TagData is filled here once from its Tags, so it is complete only after
            // Init.
            foreach (var def in m_mapDefs.Values)
                def.TagData.AddTags(def.Tags);
        }

        public TerrainDef GetTerraniDef(string name)
        {
            return m_mapDefs.GetDef(name);
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
