/*
 * Gives typed access to the mouse tip component: CreateInstance builds it from the InGame package
 * and XML construction binds its title text field.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Tip_Mouse : GComponent
    {
        public GTextField m_title;
        public const string URL = "ui://InGame/Tip_Mouse";

        public static UI_Tip_Mouse CreateInstance()
        {
            return (UI_Tip_Mouse)UIPackage.CreateObject("InGame", "Tip_Mouse");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_title = (GTextField)GetChild("title");
        }
    }
}
