using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine's player does: registers the scenes, loads MainMenu, and runs
/// frames paced to real time at Application.targetFrameRate until Application.Quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        UseHostPrograms();
        PlayerScenes.Register();
        SceneManager.LoadScene("MainMenu");
        Stopwatch clock = Stopwatch.StartNew();
        double next = 0;
        while (!EngineLoop.QuitRequested)
        {
            EngineLoop.RunFrame();
            next += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            double wait = next - clock.Elapsed.TotalSeconds;
            if (wait > 0)
            {
                Thread.Sleep((int)(wait * 1000));
            }
            else
            {
                next = clock.Elapsed.TotalSeconds;
            }
        }
        return 0;
    }

    /// <summary>
    /// The host programs the game runs by name (Windows' Paint) are found on this process's PATH
    /// as the stand-ins in stubs/Paint.
    /// </summary>
    public static void UseHostPrograms()
    {
        string dir = Path.Combine(Application.dataPath, "stubs", "Paint");
        Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }
}
