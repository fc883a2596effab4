/*
 * One skill entry from a definition's Skills list: a skill type, a level and experience.
 */
using System.Xml.Serialization;
using XiaWorld;

namespace XiaWorld
{
public class ModifierSkillData
{
    [XmlAttribute]
    public g_emNpcSkillType Name;

    [XmlAttribute]
    public int Level;

    [XmlAttribute]
    public float Exp;
}
}
