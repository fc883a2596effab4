/*
 * Binds the work check list's name text field and its n13 list to fields after the base class has
 * built them from XML.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_NpcWorkCheckList : GComponent
    {
        public GTextField m_name;
        public GList m_n13;
        public const string URL = "ui://InGame/NpcWorkCheckList";

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_name = (GTextField)GetChild("name");
            m_n13 = (GList)GetChild("n13");
        }
    }
}
