// Stand-in for the Unity engine: GUILayout (immediate-mode GUI; nothing is drawn). A button is
// clicked only when the host presses its label (Press) for the next OnGUI pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        static readonly HashSet<string> s_Pressed = new HashSet<string>();

        public static bool Button(string text)
        {
            return s_Pressed.Contains(text);
        }

        // Host API: click the button with this label during the next frame's OnGUI.
        public static void Press(string text)
        {
            s_Pressed.Add(text);
        }

        internal static void EndGUI()
        {
            s_Pressed.Clear();
        }
    }
}
