using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// One entry of a damage pack (FightDef's lists, a weapon's AtkDamage): the kind of body part
    /// hit, the damage's name and size, and its weight when one entry is drawn from a pack.
    /// </summary>
    public class NpcDamagePackUnit
    {
        [XmlAttribute]
        public g_emBodyPartKind Part;

        [XmlAttribute]
        public string Damage;

        [XmlAttribute]
        public float Value = 1f;

        [XmlAttribute]
        public float Weight = 1f;
    }
}
