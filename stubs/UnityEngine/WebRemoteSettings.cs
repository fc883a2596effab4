// Stand-in for the Unity engine: RemoteSettings (key value lines from <root>/stubs/UnityEngine/RemoteSettings.txt).
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();

        public static event UpdatedEventHandler Updated;

        // Fetches the settings and tells the listeners that they have arrived.
        public static void ForceUpdate()
        {
            string file = Path.Combine(Application.dataPath, "stubs", "UnityEngine", "RemoteSettings.txt");
            s_Values.Clear();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Trim().Split(' ', 2);
                    if (parts.Length == 2)
                    {
                        s_Values[parts[0]] = parts[1].Trim();
                    }
                }
            }
            Updated?.Invoke();
        }

        // The default until the settings have arrived or when the key is not among them.
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return s_Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
    }
}
