/*
 * Gives typed access to the select window. CreateInstance builds it from the InGame package, and
 * XML construction binds its frame, description field, list and ok button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_Select : GComponent
    {
        public UI_Frame m_frame;
        public GTextField m_desc;
        public GList m_list;
        public GButton m_ok;
        public const string URL = "ui://InGame/Wnd_Select";

        public static UI_Wnd_Select CreateInstance()
        {
            return (UI_Wnd_Select)UIPackage.CreateObject("InGame", "Wnd_Select");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_frame = (UI_Frame)GetChild("frame");
            m_desc = (GTextField)GetChild("desc");
            m_list = (GList)GetChild("list");
            m_ok = (GButton)GetChild("ok");
        }
    }
}
