using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>
    /// The thing def files. Layout of each file in Files:
    /// <code>
    /// &lt;ThingDefs&gt;&lt;List&gt;
    ///   &lt;Thing Name="PlantBase" Type="Plant"&gt;...shared fields...&lt;/Thing&gt;
    ///   &lt;Thing Name="Wheat" Parent="PlantBase"&gt;&lt;ThingName&gt;..&lt;/ThingName&gt;&lt;Plant&gt;&lt;Kind&gt;LowPlant&lt;/Kind&gt;..&lt;/Plant&gt;&lt;/Thing&gt;
    /// &lt;/List&gt;&lt;/ThingDefs&gt;
    /// </code>
    /// Type (g_emThingType) says which table a def goes to; a def without one takes its
    /// parent's, and a base without any goes to the None table, where no lookup by kind sees it. List fields take li items; DropItemData/ItemGroup/NpcDamagePackUnit entries are
    /// li elements with attributes.
    /// </summary>
    public static class ThingDefs
    {
        public static readonly string[] Files =
        {
            "Settings/Things/Plants.xml",
            "Settings/Things/Items.xml",
            "Settings/Things/Buildings.xml",
            "Settings/Things/Npcs.xml",
        };

        /// <summary>Reads every file, resolves parents, and sorts the defs by Type then Name.</summary>
        public static Dictionary<g_emThingType, Dictionary<string, ThingDef>> LoadAll()
        {
            var all = DefFile.LoadDict<ThingDef>("ThingDefs", "Thing", Files);
            var rs = new Dictionary<g_emThingType, Dictionary<string, ThingDef>>();
            foreach (ThingDef def in all.Values)
            {
                Dictionary<string, ThingDef> table;
                if (!rs.TryGetValue(def.Type, out table))
                    rs[def.Type] = table = new Dictionary<string, ThingDef>();
                table[def.Name] = def;
            }
            return rs;
        }
    }
}
