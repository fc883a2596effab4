/*
 * Gives typed access to the NPC work window. CreateInstance builds it from the InGame package, and
 * XML construction binds its frame and the n15 list.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_NpcWork : GComponent
    {
        public UI_Frame m_frame;
        public GList m_n15;
        public const string URL = "ui://InGame/Wnd_NpcWork";

        public static UI_Wnd_NpcWork CreateInstance()
        {
            return (UI_Wnd_NpcWork)UIPackage.CreateObject("InGame", "Wnd_NpcWork");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_frame = (UI_Frame)GetChild("frame");
            m_n15 = (GList)GetChild("n15");
        }
    }
}
