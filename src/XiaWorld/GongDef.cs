using System.Collections.Generic;
using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>A cultivation method (功法), Settings/Practice/Gongs.xml: Gongs/List/Gong.</summary>
    public class GongDef
    {
        [XmlAttribute]
        public string Name;

        public string DisplayName;

        public string Desc;

        public g_emElementKind ElementKind;

        /// <summary>Element need of Jin, Mu, Shui, Huo, Tu in that order (0..10); -1 or missing = none.</summary>
        [XmlArrayItem("li")]
        public List<int> FiveBaseNeed;

        public int[] GetFiveBaseNeed()
        {
            int[] rs = new int[5];
            for (int i = 0; i < 5; i++)
                rs[i] = FiveBaseNeed != null && i < FiveBaseNeed.Count ? FiveBaseNeed[i] : -1;
            return rs;
        }
    }
}
