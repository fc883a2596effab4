/*
 * Binds a select item's icon loader and its UI_Element child, so callers reach the element's Fouls
 * controller through m_element.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_NormlSelectItem : GButton
    {
        public GLoader m_icon;
        public UI_Element m_element;
        public const string URL = "ui://InGame/NormlSelectItem";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_icon = (GLoader)GetChild("icon");
            m_element = (UI_Element)GetChild("element");
        }
    }
}
