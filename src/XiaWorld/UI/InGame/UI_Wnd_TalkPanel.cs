/*
 * Gives typed access to the talk panel. CreateInstance builds it from the InGame package, and XML
 * construction binds its name and text fields and the n3 button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_TalkPanel : GComponent
    {
        public GTextField m_name;
        public GTextField m_text;
        public GButton m_n3;
        public const string URL = "ui://InGame/Wnd_TalkPanel";

        public static UI_Wnd_TalkPanel CreateInstance()
        {
            return (UI_Wnd_TalkPanel)UIPackage.CreateObject("InGame", "Wnd_TalkPanel");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_name = (GTextField)GetChild("name");
            m_text = (GTextField)GetChild("text");
            m_n3 = (GButton)GetChild("n3");
        }
    }
}
