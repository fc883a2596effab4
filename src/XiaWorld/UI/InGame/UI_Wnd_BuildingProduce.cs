/*
 * Gives typed access to the building produce window. CreateInstance builds it from the InGame
 * package, and XML construction binds its frame and its SelectList and TaskList lists.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_BuildingProduce : GComponent
    {
        public UI_Frame m_frame;
        public GList m_SelectList;
        public GList m_TaskList;
        public const string URL = "ui://InGame/Wnd_BuildingProduce";

        public static UI_Wnd_BuildingProduce CreateInstance()
        {
            return (UI_Wnd_BuildingProduce)UIPackage.CreateObject("InGame", "Wnd_BuildingProduce");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_frame = (UI_Frame)GetChild("frame");
            m_SelectList = (GList)GetChild("SelectList");
            m_TaskList = (GList)GetChild("TaskList");
        }
    }
}
