/*
 * Gives typed access to the settings window. CreateInstance builds it from the InGame package, and
 * XML construction binds its frame, its music, voice and scale sliders, the save combo box and the
 * bug button.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_Setting : GComponent
    {
        public UI_Frame m_frame;
        public GSlider m_music;
        public GSlider m_voice;
        public GSlider m_scale;
        public GComboBox m_save;
        public GButton m_bug;
        public const string URL = "ui://InGame/Wnd_Setting";

        public static UI_Wnd_Setting CreateInstance()
        {
            return (UI_Wnd_Setting)UIPackage.CreateObject("InGame", "Wnd_Setting");
        }

        public override void ConstructFromXML(XML xml)
        {
            // Must run before the lookups, which search the children this call builds from the
            // component's XML.
            base.ConstructFromXML(xml);
            m_frame = (UI_Frame)GetChild("frame");
            m_music = (GSlider)GetChild("music");
            m_voice = (GSlider)GetChild("voice");
            m_scale = (GSlider)GetChild("scale");
            m_save = (GComboBox)GetChild("save");
            m_bug = (GButton)GetChild("bug");
        }
    }
}
