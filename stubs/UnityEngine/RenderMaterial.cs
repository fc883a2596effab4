// Stand-in for the Unity engine: Material (keeps its named textures) and Shader (a name; nothing is drawn with it).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        // A list, not a dictionary, so that an instantiated copy gets its own list.
        List<KeyValuePair<string, Texture>> m_Textures = new List<KeyValuePair<string, Texture>>();

        public Material(Shader shader)
        {
            name = "";
        }

        public Material(Material source)
        {
            name = source.name;
            m_Textures.AddRange(source.m_Textures);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Texture GetTexture(string name)
        {
            int i = m_Textures.FindIndex(p => p.Key == name);
            return i < 0 ? null : m_Textures[i].Value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures.RemoveAll(p => p.Key == name);
            m_Textures.Add(new KeyValuePair<string, Texture>(name, value));
        }

        // The material has the one pass; nothing is drawn with it.
        public bool SetPass(int pass)
        {
            return pass == 0;
        }
    }
}
