// Stand-in for FairyGUI.UIContentScaler: only its ScreenMatchMode, which GRoot.SetContentScaleFactor
// takes.

namespace FairyGUI
{
    public class UIContentScaler
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            MatchWidth,
            MatchHeight
        }
    }
}
