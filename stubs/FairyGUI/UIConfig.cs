// Stand-in for FairyGUI.UIConfig: the UI's global settings; only the default font name.

namespace FairyGUI
{
    public static class UIConfig
    {
        public static string defaultFont = string.Empty;
    }
}
