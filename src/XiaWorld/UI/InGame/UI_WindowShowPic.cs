using FairyGUI;
using FairyGUI.Utils;

namespace XiaWorld.UI.InGame
{
    public partial class UI_WindowShowPic : GComponent
    {
        public GLoader m_pic;
        public const string URL = "ui://InGame/WindowShowPic";

        public static UI_WindowShowPic CreateInstance()
        {
            return (UI_WindowShowPic)UIPackage.CreateObject("InGame", "WindowShowPic");
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            m_pic = (GLoader)GetChild("pic");
        }
    }
}
