// Stand-in for the Unity engine: WWW (scheme://host/path is read from <root>/stubs/web/host/path; where there is no
// such file it answers as a web server answers a missing page, a 404 in error and in text; done on the next frame).
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int m_Frame;

        public WWW(string url)
        {
            m_Frame = Time.frameCount;
            int scheme = url.IndexOf("://");
            string file = Path.Combine(Application.dataPath, "stubs", "web", scheme < 0 ? url : url.Substring(scheme + 3));
            if (File.Exists(file))
            {
                text = File.ReadAllText(file);
            }
            else
            {
                error = "404 Not Found";
                text = "<html><body>404 Not Found</body></html>";
            }
        }

        public string text { get; private set; }

        public string error { get; private set; }

        public bool isDone
        {
            get { return Time.frameCount > m_Frame; }
        }

        // The answer is read at once, so a request holds nothing to release.
        public void Dispose()
        {
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }
    }
}
