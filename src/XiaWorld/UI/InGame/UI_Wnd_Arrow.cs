/*
 * Gives typed access to the arrow window: CreateInstance builds it from the InGame package, and
 * XML construction binds its dir controller.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_Arrow : GComponent
    {
        public Controller m_dir;
        public const string URL = "ui://InGame/Wnd_Arrow";

        public static UI_Wnd_Arrow CreateInstance()
        {
            return (UI_Wnd_Arrow)UIPackage.CreateObject("InGame", "Wnd_Arrow");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_dir = GetController("dir");
        }
    }
}
