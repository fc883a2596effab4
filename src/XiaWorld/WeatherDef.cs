using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>A weather (Settings/Map/Weathers.xml).</summary>
    public class WeatherDef
    {
        [XmlAttribute]
        public string Name;
        public string DisplayName;
        /// <summary>How long it lasts, in days of 600 s.</summary>
        public float Days;
        /// <summary>Rain 0..1: puts out fires with that chance a second, and the view shows it.</summary>
        public float Rain;
        /// <summary>Snow 0..1: snow gathers while it is below freezing.</summary>
        public float Snow;
        /// <summary>Lightning strikes a minute; with LifeStrike they fall in the sect's living area.</summary>
        public float Lightning;
        public bool LifeStrike;
        public float TempAdd;
        /// <summary>How much of the daylight it takes away (0..1).</summary>
        public float Dark;
        /// <summary>The chance a day that it comes by itself, in Season when one is named.</summary>
        public float Rate;
        public string Season;
    }
}
