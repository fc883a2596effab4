/*
 * Gives typed access to the message window. CreateInstance builds it from the InGame package. XML
 * construction binds two controllers, mode and form, along with the title, text and tip fields, a
 * UI_InputLabel input, a slider with its value field, and the ok and cancel buttons. The
 * controllers and children are all found by name after the base class builds them.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_Message : GComponent
    {
        public Controller m_mode;
        public Controller m_form;
        public GTextField m_title;
        public GTextField m_text;
        public GTextField m_tip;
        public UI_InputLabel m_input;
        public GSlider m_slider;
        public GTextField m_value;
        public GButton m_ok;
        public GButton m_cancel;
        public const string URL = "ui://InGame/Wnd_Message";

        public static UI_Wnd_Message CreateInstance()
        {
            return (UI_Wnd_Message)UIPackage.CreateObject("InGame", "Wnd_Message");
        }

        public override void ConstructFromXML(XML xml)
        {
            // The base call must come first: the controllers and children looked up below exist
            // only after it.
            base.ConstructFromXML(xml);
            m_mode = GetController("mode");
            m_form = GetController("form");
            m_title = (GTextField)GetChild("title");
            m_text = (GTextField)GetChild("text");
            m_tip = (GTextField)GetChild("tip");
            // The input must be a UI_InputLabel child, so its typed m_title text input is
            // reachable through this field.
            m_input = (UI_InputLabel)GetChild("input");
            m_slider = (GSlider)GetChild("slider");
            m_value = (GTextField)GetChild("value");
            m_ok = (GButton)GetChild("ok");
            m_cancel = (GButton)GetChild("cancel");
        }
    }
}
