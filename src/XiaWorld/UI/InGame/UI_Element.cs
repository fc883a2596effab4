/*
 * Binds the Element component's "Fouls" controller to a field after the base class has built the
 * component from its XML.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Element : GComponent
    {
        public Controller m_Fouls;
        public const string URL = "ui://InGame/Element";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_Fouls = GetController("Fouls");
        }
    }
}
