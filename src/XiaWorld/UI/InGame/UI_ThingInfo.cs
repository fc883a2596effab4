/*
 * Binds the thing info panel's name and description text fields and its two button lists;
 * UI_Wnd_GameMain holds an instance of this class as m_thinginfo.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_ThingInfo : GComponent
    {
        public GTextField m_name;
        public GTextField m_desc;
        public GList m_NpcInfoBnts;
        public GList m_cmdbnts;
        public const string URL = "ui://InGame/ThingInfo";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_name = (GTextField)GetChild("name");
            m_desc = (GTextField)GetChild("desc");
            m_NpcInfoBnts = (GList)GetChild("NpcInfoBnts");
            m_cmdbnts = (GList)GetChild("cmdbnts");
        }
    }
}
