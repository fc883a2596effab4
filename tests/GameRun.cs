using System;
using System.IO;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game the way the player does: the player's scene builders, a scene loaded, frames
/// run one after another. Each start begins from a clean engine and empty saves folder, with the
/// command line the player would have.
/// </summary>
public static class GameRun
{
    static bool s_Registered;

    public static void Start(string scene, params string[] args)
    {
        // GameWatch.Awake reads the platform switch from the process's command line.
        typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, Prepend("Player", args));
        EngineLoop.Reset();
        if (Directory.Exists("saves"))
        {
            Directory.Delete("saves", true);
        }
        EngineLoop.Reset();
        if (!s_Registered)
        {
            Program.UseHostPrograms();
            PlayerScenes.Register();
            s_Registered = true;
        }
        SceneManager.LoadScene(scene);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !EngineLoop.QuitRequested; i++)
        {
            EngineLoop.RunFrame();
        }
    }

    /// <summary>Runs frames until cond holds; fails after max frames.</summary>
    public static void Until(Func<bool> cond, int max = 3000)
    {
        for (int i = 0; i < max; i++)
        {
            if (cond())
            {
                return;
            }
            EngineLoop.RunFrame();
        }
        Assert.True(cond(), "condition not reached in " + max + " frames");
    }

    /// <summary>
    /// A new game as the main menu's start button begins it: the menu first (GameWatch set up),
    /// then scene GameWorld with GameWatch's fields set, run until the disciples are shown and
    /// confirmed with OK and the world is running. A replay file, if given, is played in it, named
    /// on the command line as the player takes it.
    /// paint: GameMain's flag for the certificate page, set as a scene would have it.
    /// </summary>
    public static void NewGame(string seed = "1", int size = 0, string replay = "", bool paint = false, XiaWorld.g_emGameMode mode = XiaWorld.g_emGameMode.Normal)
    {
        Start("MainMenu", replay == "" ? new[] { "-st" } : new[] { "-st", "-replay", replay });
        Frames(2);
        GameWatch.Instance.Seed = seed;
        GameWatch.Instance.SizeLevel = size;
        GameWatch.Instance.Mode = mode;
        GameWatch.Instance.LoadFile = string.Empty;
        GameWatch.Instance.ReplayFile = string.Empty;
        SceneManager.LoadScene("GameWorld");
        GameObject.Find("GameMain").GetComponent<GameMain>().Paint = paint;
        Until(() => Wnd_NpcGentrate.Instance.isShowing, 5000);
        Wnd_NpcGentrate.Instance.__clickOK(null);
        Until(() => XiaWorld.MainManager.Instance != null && XiaWorld.MainManager.Instance.Runing, 5000);
    }

    /// <summary>The mouse over the cell, then a click (left 0, right 1) on the world layer, as the player clicks the map.</summary>
    public static void ClickMap(int key, int bnt = 0)
    {
        Input.SetMousePosition(MapCamera.Instance.MainCamera.WorldToScreenPoint(GridMgr.Inst.Grid2Postion(key)));
        Frames(1);
        (bnt == 0 ? UI_WorldLayer.Instance.contentPane.onClick : UI_WorldLayer.Instance.contentPane.onRightClick).Call();
        Frames(1);
    }

    /// <summary>The open message in front whose text holds part (any when null), or null.</summary>
    public static Wnd_Message Msg(string part = null)
    {
        for (int i = GRoot.inst.numChildren - 1; i >= 0; i--)
        {
            if (GRoot.inst.GetChildAt(i) is Wnd_Message w && (part == null || w.contentPane.GetChild("text").text.Contains(part)))
            {
                return w;
            }
        }
        return null;
    }

    public static void OK(string part = null) => Msg(part).contentPane.GetChild("ok").onClick.Call();

    static string[] Prepend(string first, string[] rest)
    {
        string[] all = new string[rest.Length + 1];
        all[0] = first;
        rest.CopyTo(all, 1);
        return all;
    }
}
