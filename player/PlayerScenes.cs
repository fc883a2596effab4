using UnityEngine;

/// <summary>
/// The scenes the scripts load, as the engine's player would build them from the scene files:
/// the objects and components the scripts look up there, with the fields set that a scene sets.
/// </summary>
public static class PlayerScenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("MainMenu", BuildMainMenu);
        EngineLoop.RegisterScene("GameWorld", BuildGameWorld);
    }

    static void BuildMainMenu()
    {
        NewCamera("Main Camera", null);
        new GameObject("BG", typeof(SpriteRenderer));
        new GameObject("TestMainMenu", typeof(TestMainMenu));
    }

    static void BuildGameWorld()
    {
        new GameObject("ResourceLoader", typeof(ResourceLoader));
        // MapCamera looks up its child cameras in Awake, so they exist before it is added.
        GameObject root = new GameObject("MapCamera");
        root.transform.position = new Vector3(0f, 0f, -10f);
        Camera main = NewCamera("MainCamera", root.transform);
        GameObject listener = new GameObject("Listener", typeof(AudioListener));
        listener.transform.SetParent(root.transform);
        MapCamera mc = root.AddComponent<MapCamera>();
        mc.MainCamera = main;
        mc.Listener = listener.transform;
        // The scene's debug field ReplayFile: a replay named after -replay on the command line.
        GameMain game = new GameObject("GameMain", typeof(GameMain)).GetComponent<GameMain>();
        string[] args = System.Environment.GetCommandLineArgs();
        int i = System.Array.IndexOf(args, "-replay");
        if (i > 0 && i + 1 < args.Length)
        {
            game.ReplayFile = args[i + 1];
        }
    }

    static Camera NewCamera(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.tag = "MainCamera";
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 6f;
        return cam;
    }
}
