/*
 * Gives typed access to the bug window. CreateInstance builds it from the InGame package, and XML
 * construction binds its state controller, its frame, three input labels, the pic button and the
 * ok button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_Bug : GComponent
    {
        public Controller m_state;
        public UI_Frame m_frame;
        public UI_InputLabel m_title;
        public UI_InputLabel m_desc;
        public UI_InputLabel m_contact;
        public GButton m_pic;
        public GButton m_ok;
        public const string URL = "ui://InGame/Wnd_Bug";

        public static UI_Wnd_Bug CreateInstance()
        {
            return (UI_Wnd_Bug)UIPackage.CreateObject("InGame", "Wnd_Bug");
        }

        public override void ConstructFromXML(XML xml)
        {
            // Runs before the lookups, because they find the children the base call creates; the
            // three inputs must be UI_InputLabel, or the casts throw.
            base.ConstructFromXML(xml);
            m_state = GetController("state");
            m_frame = (UI_Frame)GetChild("frame");
            m_title = (UI_InputLabel)GetChild("title");
            m_desc = (UI_InputLabel)GetChild("desc");
            m_contact = (UI_InputLabel)GetChild("contact");
            m_pic = (GButton)GetChild("pic");
            m_ok = (GButton)GetChild("ok");
        }
    }
}
