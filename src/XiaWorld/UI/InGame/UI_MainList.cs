/*
 * Binds the three lists of the main list component after XML construction; UILogicMgr.BindMainList
 * fills them with types, their entries, and stuff items.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_MainList : GComponent
    {
        public GList m_ListType;
        public GList m_List;
        public GList m_StuffList;
        public const string URL = "ui://InGame/MainList";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_ListType = (GList)GetChild("ListType");
            m_List = (GList)GetChild("List");
            m_StuffList = (GList)GetChild("StuffList");
        }
    }
}
