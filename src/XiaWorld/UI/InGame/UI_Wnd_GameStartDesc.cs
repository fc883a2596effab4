/*
 * Gives typed access to the game start description window: CreateInstance builds it from the
 * InGame package, and XML construction binds its text field.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_Wnd_GameStartDesc : GComponent
    {
        public GTextField m_text;
        public const string URL = "ui://InGame/Wnd_GameStartDesc";

        public static UI_Wnd_GameStartDesc CreateInstance()
        {
            return (UI_Wnd_GameStartDesc)UIPackage.CreateObject("InGame", "Wnd_GameStartDesc");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_text = (GTextField)GetChild("text");
        }
    }
}
