// Stand-in for the Unity engine: WWW (scheme://host/path is read from <root>/stubs/web/host/path, empty text when there
// is no such file; done on the next frame).
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly int m_Frame;

        public WWW(string url)
        {
            m_Frame = Time.frameCount;
            int scheme = url.IndexOf("://");
            string file = Path.Combine(Application.dataPath, "stubs", "web", scheme < 0 ? url : url.Substring(scheme + 3));
            text = File.Exists(file) ? File.ReadAllText(file) : "";
        }

        public string text { get; private set; }

        public bool isDone
        {
            get { return Time.frameCount > m_Frame; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }
    }
}
