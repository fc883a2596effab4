/*
 * Gives typed access to the NPC input window. CreateInstance builds it from the InGame package.
 * XML construction binds its frame, the first and last UI_InputLabel inputs, the sex combo box and
 * the ok button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_InputNpc : GComponent
    {
        public UI_Frame m_frame;
        public UI_InputLabel m_first;
        public UI_InputLabel m_last;
        public GComboBox m_sex;
        public GButton m_ok;
        public const string URL = "ui://InGame/Wnd_InputNpc";

        public static UI_Wnd_InputNpc CreateInstance()
        {
            return (UI_Wnd_InputNpc)UIPackage.CreateObject("InGame", "Wnd_InputNpc");
        }

        public override void ConstructFromXML(XML xml)
        {
            // Must run first, since the lookups below search the children it builds.
            base.ConstructFromXML(xml);
            m_frame = (UI_Frame)GetChild("frame");
            m_first = (UI_InputLabel)GetChild("first");
            m_last = (UI_InputLabel)GetChild("last");
            m_sex = (GComboBox)GetChild("sex");
            m_ok = (GButton)GetChild("ok");
        }
    }
}
