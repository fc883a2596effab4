/*
 * XML-bound definition of a modifier type. Scalar settings are attributes, and the list settings
 * use "li" item elements. _Init and the From… fields are XmlIgnore and never read from XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using XiaWorld;

namespace XiaWorld
{
public class ModifierDef
{
    [XmlIgnore]
    public bool _Init;

    [XmlAttribute]
    public string Parent;

    [XmlAttribute]
    public string Name;

	[XmlAttribute]
	public g_emModifierType Type;

    /// <summary>
    /// MaxStack, Duration, Display, ModScale and Hair default to MinValue, so a value absent from
    /// the XML can be told apart from one given explicitly.
    /// </summary>
    [XmlAttribute]
    public int MaxStack = int.MinValue;

    [XmlAttribute]
    public float Duration = float.MinValue;

    [XmlAttribute]
    public int Display = int.MinValue;

    [XmlAttribute]
    public float ModScale = float.MinValue;

    //发型
    [XmlAttribute]
    public int Hair = int.MinValue;

    /// <summary>
    /// A ready-made definition with _Init true that supplies concrete values for several of those
    /// MinValue fields. It uses Modifier_Normal as its class.
    /// </summary>
    public static ModifierDef _Base = new ModifierDef
    {
        Hair = 0,
        DisplayName = "一个Modifier",
        ClassName = "Modifier_Normal",
        MaxStack = 1,
        ModScale = 0f,
        Display = 0,
        _Init = true
    };

    /// <summary>
    /// Fields without attributes are read by XmlSerializer as child elements.
    /// </summary>
    public string ClassName;

    public string DisplayName;

    public string Desc;

    public string DurationProperty;

    public string EndModifier;

    public string BaseFive;

    //增加属性
    [XmlArrayItem("li")]
    public List<ModifierPropertyData> Properties;

    //增加技能
    [XmlArrayItem("li")]
    public List<ModifierSkillData> Skills;

    //禁用职业
    [XmlArrayItem("li")]
    public List<g_emBehaviourWorkKind> BanJobs;

    //部位流失
    [XmlArrayItem("li")]
    public List<string> BanBodyParts;

    //其他Modifier
    [XmlArrayItem("li")]
    public List<string> Modifiers;

    /// <summary>
    /// Each li entry holds the Part, Damage and Value attributes of ModifierDamageData.
    /// </summary>
    [XmlArrayItem("li")]
    public List<ModifierDamageData> Damages;

    //增加心情
    [XmlArrayItem("li")]
    public List<string> Moods;

    [XmlArrayItem("li")]
    public List<string> GiveFavours;

    [XmlArrayItem("li")]
    public List<string> GetFavours;

    //标记
    [XmlArrayItem("li")]
    public List<g_emNpcSpecailFlag> SpecialFlags;

    [XmlArrayItem("li")]
    public List<string> GlobleModifiers;

    [XmlIgnore]
    public string FromFeature;

    [XmlIgnore]
    public string FromExperience;
}
}
