using System.Collections.Generic;
using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// A race (Settings/Npc/Races.xml: Races/List/Race), the type of Npc.Race. ThingDef is the
    /// thing def its npcs are made from; MaxAge their life span in years; SlaughterItems what
    /// slaughtering one of its bodies gives. LoadDefs gives the
    /// table (NpcMgr.GetRaceDef reads it).
    /// </summary>
    public class NpcRaceDef
    {
        [XmlAttribute]
        public string Name;

        public g_emNpcRaceType RaceType;

        public string ThingDef;

        public float MaxAge;

        [XmlArrayItem("li")]
        public List<DropItemData> SlaughterItems;

        public static DefDict<NpcRaceDef> LoadDefs()
        {
            return DefFile.LoadDict<NpcRaceDef>("Races", "Race", "Settings/Npc/Races.xml");
        }
    }
}
