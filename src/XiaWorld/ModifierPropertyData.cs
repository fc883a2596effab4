/*
 * One property change from a definition's Properties list, read from XML attributes: a property
 * name plus four float adjustments.
 */
using System.Xml.Serialization;
using XiaWorld;

namespace XiaWorld
{
public class ModifierPropertyData
{
    [XmlAttribute]
    public string Name;

    [XmlAttribute]
    public float AddV;

    [XmlAttribute]
    public float AddP;

    [XmlAttribute]
    public float BAddV;

    [XmlAttribute]
    public float BAddP;

}
}
