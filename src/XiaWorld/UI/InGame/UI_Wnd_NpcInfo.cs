/*
 * Gives typed access to the NPC info window. CreateInstance builds it from the InGame package. XML
 * construction binds its page controller, frame, NpcInfoBnts list, name and text fields, and the
 * n116 button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_NpcInfo : GComponent
    {
        public Controller m_page;
        public UI_Frame m_frame;
        public GList m_NpcInfoBnts;
        public GTextField m_name;
        public GTextField m_text;
        public GButton m_n116;
        public const string URL = "ui://InGame/Wnd_NpcInfo";

        public static UI_Wnd_NpcInfo CreateInstance()
        {
            return (UI_Wnd_NpcInfo)UIPackage.CreateObject("InGame", "Wnd_NpcInfo");
        }

        public override void ConstructFromXML(XML xml)
        {
            // Runs before the lookups, which only find the controller and children it creates.
            base.ConstructFromXML(xml);
            m_page = GetController("page");
            m_frame = (UI_Frame)GetChild("frame");
            m_NpcInfoBnts = (GList)GetChild("NpcInfoBnts");
            m_name = (GTextField)GetChild("name");
            m_text = (GTextField)GetChild("text");
            m_n116 = (GButton)GetChild("n116");
        }
    }
}
