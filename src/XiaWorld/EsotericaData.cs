using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// One esoterica (Settings/Practice/Esoterica.xml): Name is its ID, TID its template; GLevel
    /// the least realm a learner needs, Difficulty the insight it takes, Scale its effect size.
    /// </summary>
    public class EsotericaData
    {
        [XmlAttribute]
        public string Name;

        public string TID;

        public string DisplayName;

        public int GLevel;

        public float Difficulty;

        public float Scale = 1f;
    }
}
