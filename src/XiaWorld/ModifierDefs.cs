/*
 * Root of a modifier definitions XML file: a ModifierDefs element whose List holds Modifier
 * entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace XiaWorld
{
[XmlRoot("ModifierDefs")]
public class ModifierDefs
{
    [XmlArray("List")]
	[XmlArrayItem("Modifier")]
    public List<ModifierDef> Defs;
}
}
