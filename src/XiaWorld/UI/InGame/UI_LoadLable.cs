/*
 * Binds the LoadLable button's inner n113 button to a field once the base button has been built
 * from XML.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_LoadLable : GButton
    {
        public GButton m_n113;
        public const string URL = "ui://InGame/LoadLable";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_n113 = (GButton)GetChild("n113");
        }
    }
}
