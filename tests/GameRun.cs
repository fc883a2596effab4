using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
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

    static string[] Prepend(string first, string[] rest)
    {
        string[] all = new string[rest.Length + 1];
        all[0] = first;
        rest.CopyTo(all, 1);
        return all;
    }
}
