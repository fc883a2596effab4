using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// A pill recipe (Settings/Practice/DanFormulas.xml): makes Count of item ItemName; needs
    /// medicine skill Level; Normal > 0 = known to everyone, else learned.
    /// </summary>
    public class DanFormulaDef
    {
        [XmlAttribute]
        public string Name;

        public string ItemName;

        public int Count = 1;

        public int Level;

        public int Normal;
    }
}
