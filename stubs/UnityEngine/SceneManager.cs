// Stand-in for the Unity engine: SceneManager; a scene is built by the builder the host registered under its name.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        internal static Scene s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        // Loads at the end of the frame; outside a frame, at once.
        public static void LoadScene(string sceneName)
        {
            EngineLoop.LoadScene(sceneName);
        }

        internal static void RaiseLoaded()
        {
            Debug.Log("[Engine] scene " + s_Active.name + " loaded");
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(s_Active, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Handlers of the objects Reset destroyed go with them.
        internal static void Reset()
        {
            s_Active = default(Scene);
            sceneLoaded = null;
        }
    }
}
