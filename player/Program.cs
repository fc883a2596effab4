using System.Diagnostics;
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
}
