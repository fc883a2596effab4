/*
 * Gives typed access to the main game window. CreateInstance builds it from the InGame package.
 * XML construction binds its panels, message fields, build and guanxing buttons, command list,
 * teach label, and two typed children: a UI_ThingInfo and a UI_MainList. UILogicMgr.BindMainList
 * takes a UI_MainList like m_MainList.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_GameMain : GComponent
    {
        public GComponent m_gameplay;
        public GComponent m_resfull;
        public GTextField m_msg;
        public GComponent m_MainMenu;
        public GComponent m_n70;
        public GButton m_buildbnt;
        public GButton m_guanxing;
        public GList m_cmds;
        public UI_ThingInfo m_thinginfo;
        public UI_MainList m_MainList;
        public GTextField m_headmsg;
        public GLabel m_teach;
        public const string URL = "ui://InGame/Wnd_GameMain";

        public static UI_Wnd_GameMain CreateInstance()
        {
            return (UI_Wnd_GameMain)UIPackage.CreateObject("InGame", "Wnd_GameMain");
        }

        public override void ConstructFromXML(XML xml)
        {
            // The base call builds the children first; the lookups after it only find what it
            // created.
            base.ConstructFromXML(xml);
            m_gameplay = (GComponent)GetChild("gameplay");
            m_resfull = (GComponent)GetChild("resfull");
            m_msg = (GTextField)GetChild("msg");
            m_MainMenu = (GComponent)GetChild("MainMenu");
            m_n70 = (GComponent)GetChild("n70");
            m_buildbnt = (GButton)GetChild("buildbnt");
            m_guanxing = (GButton)GetChild("guanxing");
            m_cmds = (GList)GetChild("cmds");
            // The two typed lookups need children created as UI_ThingInfo and UI_MainList; a plain
            // component under either name makes the cast throw.
            m_thinginfo = (UI_ThingInfo)GetChild("thinginfo");
            m_MainList = (UI_MainList)GetChild("MainList");
            m_headmsg = (GTextField)GetChild("headmsg");
            m_teach = (GLabel)GetChild("teach");
        }
    }
}
