using System;
using System.IO;
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using XiaWorld;
using Xunit;
using Xunit.Abstractions;

public class Probe9
{
    readonly ITestOutputHelper o;
    public Probe9(ITestOutputHelper o) { this.o = o; }

    static string Snap()
    {
        var w = World.Instance; var m = w.map; var sb = new StringBuilder();
        sb.AppendLine($"size {m.Size} day {w.DayCount} tol {w.TolSecond} daysec {w.DaySecond} mode {w.GameMode} saveid {w.SaveID} frame {w.FrameCount}");
        int n = m.Size * m.Size; long th = 0; double ling = 0;
        for (int k = 0; k < n; k++) { th = th * 31 + (m.Terrain.GetTerrain(k)?.Name?.GetHashCode() ?? 0); ling += m.Ling.GetLing(k); }
        sb.AppendLine($"terrain {th} ling {ling:F1}");
        foreach (g_emThingType t in Enum.GetValues(typeof(g_emThingType)))
        {
            var l = ThingMgr.Instance.GetThingList(t); if (l == null) continue;
            sb.AppendLine($"{t}: {l.Count} ids {string.Join(",", l.Select(x => x.ID + ":" + x.Key + ":" + x.DefName).OrderBy(x => x).Take(8))}");
        }
        foreach (Npc npc in ThingMgr.Instance.GetThingList(g_emThingType.Npc))
            sb.AppendLine($"npc {npc.ID} {npc.GetName()} mods {string.Join(",", npc.PropertyMgr.Modifiers.Select(x => x.Name))}");
        return sb.ToString();
    }

    [Fact]
    public void Probe()
    {
        GameRun.NewGame("7", 0);
        GameRun.Frames(100);
        o.WriteLine("running " + MainManager.Instance.Runing + " sys " + MainManager.Instance.syspause);
        string before = Snap();
        o.WriteLine(before);
        Wnd_Save.Instance.ShowOrUpdate();
        GameRun.Frames(2);
        o.WriteLine("input " + Wnd_Save.Instance.contentPane.GetChild("input").text);
        MainManager.Instance.DoSave("abc");
        GameRun.Until(() => File.Exists("saves/abc.save"), 500);
        GameRun.Frames(50);
        o.WriteLine(File.ReadAllText("saves/abc.save").Substring(0, 300));
        Wnd_Save.Instance.Hide();
        GameRun.Frames(5);
        o.WriteLine("after close running " + MainManager.Instance.Runing + " sys " + MainManager.Instance.syspause);
        string saved = Snap();
        // load through menu
        GameWatch.Instance.LoadFile = "abc";
        GameWatch.Instance.Mode = g_emGameMode.Normal;
        SceneManager.LoadScene("GameWorld");
        GameRun.Until(() => MainManager.Instance != null && MainManager.Instance.Runing, 5000);
        o.WriteLine("error " + GameWatch.Instance.Error);
        string after = Snap();
        o.WriteLine(after);
        o.WriteLine("SAME " + (saved == after));
        o.WriteLine(saved);
    }
}
