/*
 * Gives typed access to the teaching window. CreateInstance builds it from the InGame package, and
 * XML construction binds its page controller, text field, pic loader and ok button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_Teach : GComponent
    {
        public Controller m_page;
        public GTextField m_text;
        public GLoader m_pic;
        public GButton m_ok;
        public const string URL = "ui://InGame/Wnd_Teach";

        public static UI_Wnd_Teach CreateInstance()
        {
            return (UI_Wnd_Teach)UIPackage.CreateObject("InGame", "Wnd_Teach");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_page = GetController("page");
            m_text = (GTextField)GetChild("text");
            m_pic = (GLoader)GetChild("pic");
            m_ok = (GButton)GetChild("ok");
        }
    }
}
