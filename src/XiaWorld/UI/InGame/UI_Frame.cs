/*
 * Binds a frame's title text field and its n5 button to fields once the base class has built the
 * frame's children from XML.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Frame : GComponent
    {
        public GTextField m_title;
        public GButton m_n5;
        public const string URL = "ui://InGame/Frame";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_title = (GTextField)GetChild("title");
            m_n5 = (GButton)GetChild("n5");
        }
    }
}
