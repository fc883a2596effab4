/*
 * Gives typed access to the ThingHUD label: CreateInstance builds it from the InGame package, and
 * XML construction binds its Mode controller and Progress image.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_ThingHUD : GLabel
    {
        public Controller m_Mode;
        public GImage m_Progress;
        public const string URL = "ui://InGame/ThingHUD";

        public static UI_ThingHUD CreateInstance()
        {
            // The cast requires the created object to be a UI_ThingHUD, so the ThingHUD component
            // must be mapped to this class.
            return (UI_ThingHUD)UIPackage.CreateObject("InGame", "ThingHUD");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_Mode = GetController("Mode");
            m_Progress = (GImage)GetChild("Progress");
        }
    }
}
