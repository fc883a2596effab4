using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// One possible drop: item def ThingDef (of Stuff), Count of it, with chance Rate (0..1) when
    /// each entry is rolled, or weight Rate when one is picked. Condition (null = always) is
    /// checked against the npc concerned.
    /// </summary>
    public class DropItemData
    {
        [XmlAttribute]
        public string ThingDef;

        [XmlAttribute]
        public string Stuff;

        [XmlAttribute]
        public float Count = 1f;

        [XmlAttribute]
        public float Rate = 1f;

        [XmlIgnore]
        public ActionCondition Condition;
    }
}
