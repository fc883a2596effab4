// Stand-in for the Unity engine: Screen, Resolution, Cursor, QualitySettings.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        // The display's own resolution, whatever the window's.
        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class QualitySettings
    {
        // The quality level only changes how things are drawn, and nothing is drawn here.
        public static void SetQualityLevel(int index)
        {
        }
    }
}
