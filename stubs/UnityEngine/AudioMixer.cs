// Stand-in for the Unity engine: UnityEngine.Audio's AudioMixer (groups by path, exposed parameters) and AudioMixerGroup.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        internal readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();

        // Groups whose path holds subPath as whole names in a row ("Music/BGM" finds "Master/Music/BGM").
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string s = "/" + subPath.Trim('/') + "/";
            return m_Groups.FindAll(g => ("/" + g.m_Path + "/").Contains(s)).ToArray();
        }

        // Only exposed parameters can be set.
        public bool SetFloat(string name, float value)
        {
            if (!m_Params.ContainsKey(name))
            {
                return false;
            }
            m_Params[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Params.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string m_Path;

        internal AudioMixerGroup(string path)
        {
            m_Path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
