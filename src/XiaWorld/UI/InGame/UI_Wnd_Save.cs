/*
 * Gives typed access to the save window. CreateInstance builds it from the InGame package, and XML
 * construction binds its frame, UI_InputLabel input, n2 list and n3 button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_Save : GComponent
    {
        public UI_Frame m_frame;
        public UI_InputLabel m_input;
        public GList m_n2;
        public GButton m_n3;
        public const string URL = "ui://InGame/Wnd_Save";

        public static UI_Wnd_Save CreateInstance()
        {
            return (UI_Wnd_Save)UIPackage.CreateObject("InGame", "Wnd_Save");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_frame = (UI_Frame)GetChild("frame");
            m_input = (UI_InputLabel)GetChild("input");
            m_n2 = (GList)GetChild("n2");
            m_n3 = (GButton)GetChild("n3");
        }
    }
}
