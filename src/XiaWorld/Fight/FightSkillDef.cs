using System.Xml.Serialization;

namespace XiaWorld.Fight
{
    /// <summary>
    /// A fight skill (Settings/Fight/FightSkills.xml). SelectType is a key of
    /// FightDefine.SelectHelpers; Value is the power (scale of the power modifiers), Value2 their
    /// duration; Radius above 0 makes the hit touch every fitting body around the point.
    /// </summary>
    public class FightSkillDef
    {
        [XmlAttribute]
        public string Name, DisplayName, SelectType = "Target";

        [XmlAttribute]
        public g_emFightSkillKind Kind;

        [XmlAttribute]
        public g_emElementKind Element;

        [XmlAttribute]
        public g_emFightSkillTargetTeam TargetCamp;

        [XmlAttribute]
        public float CD, SingTime, LingCost, Radius, Value, Value2;

        [XmlAttribute]
        public int HitEffect;
    }
}
