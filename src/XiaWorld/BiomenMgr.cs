/*
 * Loads the biome defs from their settings file in Init into a dictionary keyed by name, and
 * answers lookups by name; Destroy clears the static Instance.
 */
namespace XiaWorld
{
    /// <summary>The biome defs (Settings/Map/Biomes.xml).</summary>
    public class BiomenMgr : IManagerModule
    {
        public static BiomenMgr Instance { get; private set; }

        DefDict<global::BiomeDef> m_mapDefs;

        public override void Init()
        {
            Instance = this;
            m_mapDefs = DefFile.LoadDict<global::BiomeDef>("Biomes", "Biome", "Settings/Map/Biomes.xml");
        }

        public global::BiomeDef GetBiomenDef(string name)
        {
            return m_mapDefs.GetDef(name);
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
