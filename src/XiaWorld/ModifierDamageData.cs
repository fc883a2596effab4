/*
 * One damage entry read from XML attributes: a part, a damage name and a value defaulting to 1.
 */
using System.Xml.Serialization;

namespace XiaWorld
{
public class ModifierDamageData
{
    [XmlAttribute]
	public string Part;

    [XmlAttribute]
    public string Damage;

    [XmlAttribute]
    public float Value = 1f;
}
}
