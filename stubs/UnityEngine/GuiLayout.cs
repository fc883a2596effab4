// Stand-in for the Unity engine: GUILayout (immediate-mode GUI; nothing is drawn, so no button is ever clicked).
namespace UnityEngine
{
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return false;
        }
    }
}
