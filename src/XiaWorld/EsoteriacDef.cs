/*
 * Holds one esoterica template read by XML serialization and turns its property effects into
 * display text. Each effect gives up to two lines, a flat one and a percent one, scaled by the
 * esoterica's scale.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// An esoterica template (秘籍), Settings/Practice/EsotericaTemplates.xml: its look and the
    /// property effects an esoterica of it gives (scaled by EsotericaData.Scale).
    /// </summary>
    public class EsoteriacDef
    {
        [XmlAttribute]
        public string Name;

        public string DisplayName;

        public string Desc;

        public string Icon;

        public int Hide;

        [XmlArrayItem("li")]
        public List<ModifierPropertyData> Effects;

        public string GetIcon()
        {
            // A null or empty Icon falls back to the shared default esoterica icon path.
            return string.IsNullOrEmpty(Icon) ? "res/Sprs/ui/icon_miji" : Icon;
        }

        public string GetEffectDesc(EsotericaData data)
        {
            if (Effects == null)
                return "";
            // Without data the scale is 1, so the template's raw values are shown.
            float s = data == null ? 1f : data.Scale;
            StringBuilder sb = new StringBuilder();
            foreach (var e in Effects)
            {
                var pd = PropertyMgr.Instance == null ? null : PropertyMgr.Instance.GetDef(e.Name);
                // Uses the property's display name when PropertyMgr exists and the def has one,
                // else the raw property name.
                string n = pd != null && !string.IsNullOrEmpty(pd.DisplayName) ? pd.DisplayName : e.Name;
                // Zero parts are skipped, so one effect can give zero, one or two lines; e.g. AddV
                // 2 and AddP 0.1 at scale 1.5 give "+3" and "+15%".
                if (e.AddV != 0f)
                    sb.AppendFormat("\n{0}{1:+0.##;-0.##}", n, e.AddV * s);
                if (e.AddP != 0f)
                    sb.AppendFormat("\n{0}{1:+0.#%;-0.#%}", n, e.AddP * s);
            }
            // Every line starts with a newline, so any non-empty result begins with one; no
            // effects, or all zero, give an empty string.
            return sb.ToString();
        }
    }
}
