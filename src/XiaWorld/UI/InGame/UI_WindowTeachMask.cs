/*
 * Gives typed access to the teaching mask: CreateInstance builds it from the InGame package, and
 * XML construction binds its Hole graph to a field.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_WindowTeachMask : GComponent
    {
        public GGraph m_Hole;
        public const string URL = "ui://InGame/WindowTeachMask";

        public static UI_WindowTeachMask CreateInstance()
        {
            return (UI_WindowTeachMask)UIPackage.CreateObject("InGame", "WindowTeachMask");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_Hole = (GGraph)GetChild("Hole");
        }
    }
}
