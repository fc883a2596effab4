/*
 * Binds the label's "title" child as a text input, so callers read and set typed text through
 * m_title after XML construction.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_InputLabel : GLabel
    {
        public GTextInput m_title;
        public const string URL = "ui://InGame/InputLabel";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_title = (GTextInput)GetChild("title");
        }
    }
}
