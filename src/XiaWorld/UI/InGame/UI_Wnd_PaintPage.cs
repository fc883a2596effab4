/*
 * Gives typed access to the paint page window. CreateInstance builds it from the InGame package.
 * XML construction binds two buttons, three graphs, the name, sex and age text fields, seven more
 * text fields and the n4 list, each found by its child name. Only the field types tie this class
 * to the component's layout. If a child is renamed or changes type in the component, the matching
 * lookup here must change with it.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_PaintPage : GComponent
    {
        public GButton m_n13;
        public GButton m_n32;
        public GGraph m_n31;
        public GGraph m_f1;
        public GGraph m_f2;
        public GTextField m_name;
        public GTextField m_sex;
        public GTextField m_age;
        public GTextField m_n5;
        public GTextField m_n7;
        public GTextField m_n8;
        public GTextField m_n9;
        public GTextField m_n10;
        public GTextField m_n12;
        public GTextField m_n35;
        public GList m_n4;
        public const string URL = "ui://InGame/Wnd_PaintPage";

        public static UI_Wnd_PaintPage CreateInstance()
        {
            return (UI_Wnd_PaintPage)UIPackage.CreateObject("InGame", "Wnd_PaintPage");
        }

        public override void ConstructFromXML(XML xml)
        {
            // The base call builds the children; every lookup below depends on it having run.
            base.ConstructFromXML(xml);
            m_n13 = (GButton)GetChild("n13");
            m_n32 = (GButton)GetChild("n32");
            m_n31 = (GGraph)GetChild("n31");
            m_f1 = (GGraph)GetChild("f1");
            m_f2 = (GGraph)GetChild("f2");
            // Each cast throws InvalidCastException if the named child exists but is not a
            // GTextField.
            m_name = (GTextField)GetChild("name");
            m_sex = (GTextField)GetChild("sex");
            m_age = (GTextField)GetChild("age");
            m_n5 = (GTextField)GetChild("n5");
            m_n7 = (GTextField)GetChild("n7");
            m_n8 = (GTextField)GetChild("n8");
            m_n9 = (GTextField)GetChild("n9");
            m_n10 = (GTextField)GetChild("n10");
            m_n12 = (GTextField)GetChild("n12");
            m_n35 = (GTextField)GetChild("n35");
            m_n4 = (GList)GetChild("n4");
        }
    }
}
