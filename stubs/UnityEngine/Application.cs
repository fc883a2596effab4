// Stand-in for the Unity engine: Application (quit after the frame, data folders, frame rate).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static bool runInBackground { get; set; }

        // A frame lasts 1/targetFrameRate seconds of game time (1/60 when unset).
        public static int targetFrameRate { get; set; } = -1;

        // The game's root: the first folder up from the current directory, then from the
        // program's own, that holds Resources (GAME_ROOT overrides).
        public static string dataPath
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("GAME_ROOT");
                if (!string.IsNullOrEmpty(root))
                {
                    return Path.GetFullPath(root);
                }
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        if (Directory.Exists(Path.Combine(d.FullName, "Resources")))
                        {
                            return d.FullName;
                        }
                    }
                }
                return Directory.GetCurrentDirectory();
            }
        }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "saves")).FullName; }
        }

        // Takes effect after the frame: OnApplicationQuit runs first and may call CancelQuit.
        public static void Quit()
        {
            EngineLoop.s_QuitAsked = true;
        }

        public static void CancelQuit()
        {
            EngineLoop.s_QuitCancelled = true;
        }
    }
}
