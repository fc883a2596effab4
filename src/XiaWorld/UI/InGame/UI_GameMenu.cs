/*
 * Gives code typed access to the GameMenu component. CreateInstance builds it from the InGame
 * package. The XML construction step then finds its Update controller and its buttons, combo
 * boxes, list, graphs, text fields and three UI_Frame children by name, storing each in a field.
 * The class only binds these fields; whatever reacts to them reads them after construction, and
 * the partial declaration lets another part of the class add that behavior.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_GameMenu : GComponent
    {
        public Controller m_Update;
        public GButton m_n6;
        public GButton m_n64;
        public GButton m_n32;
        public GButton m_n8;
        public GButton m_n10;
        public GButton m_n17;
        public GButton m_n36;
        public GButton m_n24;
        public GButton m_n26;
        public GButton m_n12;
        public GButton m_n38;
        public GButton m_n59;
        public GButton m_n35;
        public GButton m_n44;
        public GGraph m_n45;
        public GComponent m_Desc;
        public GComponent m_n54;
        public GComboBox m_n15;
        public GComboBox m_n16;
        public GList m_n22;
        public GTextField m_n53;
        public GTextField m_n28;
        public GTextField m_banben;
        public GTextField m_new;
        public GGraph m_BGHelper;
        public UI_Frame m_loadbg;
        public UI_Frame m_bbg;
        public UI_Frame m_updatebg;
        public const string URL = "ui://InGame/GameMenu";

        public static UI_GameMenu CreateInstance()
        {
            // The cast needs the created object to be a UI_GameMenu, so the GameMenu component
            // must be mapped to this class; any other object type makes it throw
            // InvalidCastException.
            return (UI_GameMenu)UIPackage.CreateObject("InGame", "GameMenu");
        }

        public override void ConstructFromXML(XML xml)
        {
            // The base call must run first, because it builds the controllers and children that
            // every lookup below searches by name.
            base.ConstructFromXML(xml);
            m_Update = GetController("Update");
            // Each explicit cast throws InvalidCastException if the child with that name is of
            // another type, so these field types must match the component's layout.
            m_n6 = (GButton)GetChild("n6");
            m_n64 = (GButton)GetChild("n64");
            m_n32 = (GButton)GetChild("n32");
            m_n8 = (GButton)GetChild("n8");
            m_n10 = (GButton)GetChild("n10");
            m_n17 = (GButton)GetChild("n17");
            m_n36 = (GButton)GetChild("n36");
            m_n24 = (GButton)GetChild("n24");
            m_n26 = (GButton)GetChild("n26");
            m_n12 = (GButton)GetChild("n12");
            m_n38 = (GButton)GetChild("n38");
            m_n59 = (GButton)GetChild("n59");
            m_n35 = (GButton)GetChild("n35");
            m_n44 = (GButton)GetChild("n44");
            m_n45 = (GGraph)GetChild("n45");
            m_Desc = (GComponent)GetChild("Desc");
            m_n54 = (GComponent)GetChild("n54");
            m_n15 = (GComboBox)GetChild("n15");
            m_n16 = (GComboBox)GetChild("n16");
            m_n22 = (GList)GetChild("n22");
            m_n53 = (GTextField)GetChild("n53");
            m_n28 = (GTextField)GetChild("n28");
            m_banben = (GTextField)GetChild("banben");
            m_new = (GTextField)GetChild("new");
            m_BGHelper = (GGraph)GetChild("BGHelper");
            // These three lookups expect UI_Frame children, so the named children must be created
            // as that class rather than as plain components.
            m_loadbg = (UI_Frame)GetChild("loadbg");
            m_bbg = (UI_Frame)GetChild("bbg");
            m_updatebg = (UI_Frame)GetChild("updatebg");
        }
    }
}
