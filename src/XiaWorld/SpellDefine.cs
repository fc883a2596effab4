/*
 * Defines spell data read by XmlSerializer: a Spells root holds a List element of Spell entries,
 * with Parent and Name as attributes and the rest as child elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
namespace XiaWorld
{
[XmlRoot("Spells")]
public class SpellDefs
{
	[XmlArray("List")]
	[XmlArrayItem("Spell")]
	public List<SpellDef> Spells = new List<SpellDef>();
}

/// <summary>
/// 内功技能数据
/// </summary>
public class SpellDef
{
	/// <summary>
	/// _Base sets UnLock to 1, while a freshly built instance defaults it to int.MinValue.
	/// </summary>
	public static SpellDef _Base = new SpellDef() { UnLock = 1 };
	[XmlIgnore]
	public bool _Init;
	public SpellDef() { }

	/// <summary>神通类型</summary>
	[XmlAttribute]
	public string Parent;

	[XmlAttribute]
	public string Name;

	[XmlIgnore]
	public Texture2D Simple;
	 
	public string DisplayName;

	public string Desc;

	public int UnLock = int.MinValue;

	public string Template;

	[XmlArrayItem("li")]
	public List<ModifierPropertyData> Effects;
}
}
