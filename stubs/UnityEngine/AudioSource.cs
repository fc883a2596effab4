// Stand-in for the Unity engine: AudioSource and AudioClip (no sound; a source plays for its clip's length).
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_Start;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // A clip that is not looped stops once its length has passed (audio runs on unscaled time).
        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && (clip == null || Time.realtimeSinceStartup - m_Start >= clip.length))
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_Start = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }
}

namespace UnityEngine
{
    // The listener the map camera moves with its zoom; it hears nothing.
    public sealed class AudioListener : Behaviour
    {
    }
}
