/*
 * Loads the property definitions at Init and answers lookups by name; Instance is null before Init
 * and after Destroy.
 */
namespace XiaWorld
{
    /// <summary>The npc property defs (Properties/List/Property): names the modifiers and GetProperty use.</summary>
    public class PropertyMgr : IManagerModule
    {
        public static PropertyMgr Instance { get; private set; }

        DefDict<PropertyDef> m_mapDefs;

        public override void Init()
        {
            Instance = this;
            // Read as a Properties root holding Property entries.
            m_mapDefs = DefFile.LoadDict<PropertyDef>("Properties", "Property", "Settings/Npc/Properties.xml");
        }

        public PropertyDef GetDef(string name)
        {
            return m_mapDefs.GetDef(name);
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
