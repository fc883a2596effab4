// Stand-in for the Unity engine: Input; nothing is held unless the host says so (SetKey, SetMousePosition).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        F12 = 293,
        LeftControl = 306
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        // Host API: hold or release a key.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_Held.Add(key);
            }
            else
            {
                s_Held.Remove(key);
            }
        }

        // Host API: put the mouse at a screen position (pixels, origin bottom left).
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        internal static void Reset()
        {
            s_Held.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
