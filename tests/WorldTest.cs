using System.IO;
using System.Linq;
using UnityEngine;
using XiaWorld;
using Xunit;

public class WorldTest
{
    static void Click(int button)
    {
        Wnd_GameMain.Instance.UIInfo.m_gameplay.GetChildAt(button).onClick.Call();
    }

    [Fact]
    public void TheWorldRunsIntoANewDayWithItsWeatherLingAndNewborn()
    {
        GameRun.NewGame("Emei", 0);
        World w = World.Instance;
        Map map = w.map;
        int changes = 0;
        EventMgr.Instance.RegisterEvent(g_emEvent.DayChange, (t, o) => changes++);
        Click(3);
        Assert.Equal(3f, Time.timeScale);
        // The teacher lands and talks; 60 s after the talk is closed the first new game's long
        // rainstorm begins.
        GameRun.Until(() => Wnd_TalkPanel.Instance.isShowing, 2000);
        Wnd_TalkPanel.Instance.contentPane.GetChild("n3").onClick.Call();
        GameRun.Until(() => w.Weather.CurWeather != null, 2000);
        Assert.Equal("Rainstorm_Long", w.Weather.CurWeather.Name);
        GameRun.Frames(100);
        Assert.True(w.HasTeacher && MapRender.Instance.Rain > 0f);
        // A ling stone never falls below its value; ling put on a cell decays and flows out to
        // the cells around.
        int stone = map.Ling.GetAllLing().First(k => map.isLingStone(k));
        int cell = map.BornSpace.First(k => GridMgr.Inst.GetAroundGrid(k, 1)
            .All(n => map.Terrain.GetTerrain(n).Name == "Soil" && (map.Things.GetThingsAtGrid(n)?.Count ?? 0) == 0));
        map.Ling.AddLing(cell, 1000f);
        int day = w.DayCount, frames = w.FrameCount;
        GameRun.Until(() => w.DayCount > day, 20000);
        Assert.Equal(1, changes);
        Assert.True(w.DaySecond < 1f && w.TolSecond >= 400f && w.FrameCount > frames);
        Assert.True(map.Ling.GetLing(stone) >= 197f);
        Assert.InRange(map.Ling.GetLing(cell), 500f, 999f);
        Assert.All(GridMgr.Inst.GetNeighbor(cell), k => Assert.InRange(map.Ling.GetLing(k), 300f, map.Ling.GetLing(cell)));
        // Years later a new generation: the old disciples are gone, one worker starts again with
        // the biome's second begin items.
        var old = map.Things.GetPlayerActiveNpcs().ToList();
        w.Newborn = 1f;
        GameRun.Until(() => map.Things.GetPlayerActiveNpcs().Except(old).Any(), 600);
        Npc born = Assert.Single(map.Things.GetPlayerActiveNpcs());
        Assert.Equal(g_emNpcRank.Worker, born.Rank);
        Assert.True(w.YearCount >= 3);
        Assert.Contains(GridMgr.Inst.GetAroundGrid(born.Key, 2), k => map.Things.GetItemAtGrid(k)?.def.Name == "Item_Wheat");
        // The last day of a year turns into the first day of the next.
        int year = w.YearCount;
        w.SetDay(w.Weather.YearLength - 1, 23.99f);
        GameRun.Until(() => w.YearDayCount != w.Weather.YearLength - 1, 100);
        Assert.Equal((0, year + 1), (w.YearDayCount, w.YearCount));
    }

    [Fact]
    public void PauseSpeedAndNestedSystemPauses()
    {
        GameRun.NewGame("Taiyi", 0);
        MainManager mm = MainManager.Instance;
        World w = World.Instance;
        GameRun.Until(() => Time.timeScale == 1f && w.HasTeacher, 2000);
        Click(2);
        Assert.True(mm.Runing && Time.timeScale == 2f);
        Click(0);
        float second = w.DaySecond;
        GameRun.Frames(30);
        Assert.True(!mm.Runing && Time.timeScale == 1f && w.DaySecond == second);
        // Speed chosen while paused waits for the next Play.
        mm.ChangeSpeed(3f);
        Assert.False(mm.Runing);
        mm.Play();
        Assert.Equal(3f, Time.timeScale);
        // System pauses nest: the world runs again only when the last one ends, and a player's
        // Play does not end them.
        mm.Pause(true);
        mm.Pause(true);
        mm.Play(0f, true);
        mm.Play();
        Assert.False(mm.Runing);
        mm.Play(0f, true);
        Assert.True(mm.Runing && Time.timeScale == 3f);
        // A player's pause outlasts a system pause.
        Click(0);
        mm.Pause(true);
        mm.Play(0f, true);
        Assert.False(mm.Runing);
        Click(1);
        Assert.True(mm.Runing && Time.timeScale == 1f);
        // The autosave timer counts real minutes from the setting, pausing the world while it saves.
        string save = GFileUtil.LocateFile("/saves/AutoSave1.save");
        Assert.False(File.Exists(save));
        GlobleDataMgr.Instance.SetFloat("AutoSave", 0.05f);
        GameRun.Until(() => mm.syspause > 0, 400);
        GameRun.Until(() => mm.Runing, 400);
        Assert.True(File.Exists(save));
    }
}
