/*
 * Only creates the WindowShowPic component from the InGame package; it binds no children or
 * controllers.
 */
using FairyGUI;

namespace XiaWorld.UI.InGame
{
    public partial class UI_WindowShowPic : GComponent
    {
        public const string URL = "ui://InGame/WindowShowPic";

        public static UI_WindowShowPic CreateInstance()
        {
            return (UI_WindowShowPic)UIPackage.CreateObject("InGame", "WindowShowPic");
        }
    }
}
