/*
 * Exercises saving and loading through the in-game and main-menu windows: name checks, overwrite
 * and delete, autosave rotation and a full round trip compared by a text snapshot. Also covered
 * are a broken save file, hardcore mode's single save, returning to the menu and quitting. Snap
 * renders what a load must restore, and LoadFromMenu clicks through the menu's load page. Tests
 * write to and delete from the saves folder so file counts stay exact.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

public class SaveLoadTest
{
    /// <summary>
    /// Matches a default save name: the date, a space, then the time with underscores between
    /// fields.
    /// </summary>
    const string TimeName = @"^\d{4}-\d\d-\d\d \d\d_\d\d_\d\d$";

    /// <summary>
    /// Finds a list row by the name held in its data; FirstOrDefault gives null when none matches,
    /// which the delete check relies on.
    /// </summary>
    static GObject Row(GList list, string name) => Enumerable.Range(0, list.numChildren).Select(list.GetChildAt).FirstOrDefault(r => (string)r.data == name);

    static UI_Wnd_GameMain GameMenu => (UI_Wnd_GameMain)Wnd_GameMain.Instance.contentPane;

    /// <summary>Map size, day and time, terrain and ling of every cell, every thing (kind, ID, key, def, count) and NPC modifiers.</summary>
    static string Snap()
    {
        World w = World.Instance;
        StringBuilder sb = new StringBuilder($"{w.map.Size} {w.DayCount} {w.TolSecond} {w.DaySecond}\n");
        for (int k = 0; k < w.map.Size * w.map.Size; k++)
        {
            // Writes each cell's terrain name, or nothing when the terrain is null, followed by
            // its ling truncated to an int.
            sb.Append(w.map.Terrain.GetTerrain(k)?.Name).Append((int)w.map.Ling.GetLing(k)).Append(',');
        }
        foreach (g_emThingType type in System.Enum.GetValues(typeof(g_emThingType)))
        {
            // Things are ordered by ID so the text does not depend on list order; a type with no
            // list adds nothing.
            foreach (Thing t in (ThingMgr.Instance.GetThingList(type) ?? new List<Thing>()).OrderBy(t => t.ID))
            {
                sb.Append($"\n{type} {t.ID} {t.Key} {t.DefName} {t.Count} ");
                if (t is Npc npc)
                {
                    sb.Append(string.Join(",", npc.PropertyMgr.Modifiers.Select(m => $"{m.Name}:{m.Time}:{m.Stack}")));
                }
            }
        }
        return sb.ToString();
    }

    /// <summary>Back to the menu, then the menu's load page: the save's row, then load; runs until the world is running.</summary>
    public static void LoadFromMenu(string name)
    {
        GameWatch.Instance.Back2Menu();
        // Two frames let the menu scene come up before its buttons are clicked.
        GameRun.Frames(2);
        UI_GameMenu menu = (UI_GameMenu)Wnd_MainMenu.Instance.contentPane;
        menu.m_n8.onClick.Call();
        Row(menu.m_n22, name).onClick.Call();
        menu.m_n24.onClick.Call();
        GameRun.Until(() => MainManager.Instance != null && MainManager.Instance.Runing, 5000);
    }

    [Fact]
    public void SaveWindowSavesUnderACheckedNameAndClosingResumesPlay()
    {
        GameRun.NewGame("1");
        // An autosave file must stay out of the list; only old is shown.
        File.WriteAllText("saves/AutoSave0.save", "#{}\n{}");
        File.WriteAllText("saves/old.save", "#{}\n{}");
        GameMenu.m_MainMenu.GetChildAt(1).onClick.Call();
        UI_Wnd_Save ui = (UI_Wnd_Save)Wnd_Save.Instance.contentPane;
        // Opening the save window pauses the game and fills the name with the time-based default.
        Assert.False(MainManager.Instance.Runing);
        Assert.Matches(TimeName, ui.m_input.text);
        Assert.Equal(new[] { "old" }, Enumerable.Range(0, ui.m_n2.numChildren).Select(i => ui.m_n2.GetChildAt(i).text));

        // A word the filter rejects and a blank name are both refused with a message, with no save
        // written.
        ui.m_input.text = "fuck";
        ui.m_n3.onClick.Call();
        Assert.NotNull(GameRun.Msg("敏感词汇"));
        ui.m_input.text = "  ";
        ui.m_n3.onClick.Call();
        Assert.NotNull(GameRun.Msg("请输入存档名"));

        // Picking a row copies its name into the input, and saving over that name asks for
        // confirmation first.
        Row(ui.m_n2, "old").onClick.Call();
        Assert.Equal("old", ui.m_input.text);
        ui.m_n3.onClick.Call();
        GameRun.OK("确定要覆盖存档old吗");
        Assert.NotNull(GameRun.Msg("存档中..."));
        GameRun.Until(() => GameRun.Msg("存档完毕") != null, 300);
        // The head records version 1 and Normal mode, and the body holds the 96 map size.
        SaveMgr.SaveHead head = GameUlt.GetFileHead(GFileUtil.LocateFile("/saves/old.save"));
        Assert.Equal((1f, g_emGameMode.Normal), (head.V, head.M));
        Assert.Contains("\"MapSize\":96", File.ReadAllText("saves/old.save"));

        ((UI_LoadLable)Row(ui.m_n2, "old")).m_n113.onClick.Call();
        GameRun.OK("确定要删除存档old吗");
        Assert.False(File.Exists("saves/old.save"));
        Assert.Null(Row(ui.m_n2, "old"));

        // Closing the frame hides the window and resumes play, shown by the frame count rising.
        ui.m_frame.m_n5.onClick.Call();
        int frame = World.Instance.FrameCount;
        GameRun.Frames(5);
        Assert.False(Wnd_Save.Instance.isShowing);
        Assert.True(World.Instance.FrameCount > frame);
    }

    [Fact]
    public void AutosaveFillsThreeSlotsInTurnAfterTheIntervalUntilClosed()
    {
        GameRun.NewGame("2");
        // With a short interval, no file appears in the first 60 frames. Then three files fill
        // slots 0 to 2 in turn.
        GlobleDataMgr.Instance.SetFloat("AutoSave", 0.05f);
        GameRun.Frames(60);
        Assert.Empty(Directory.GetFiles("saves", "AutoSave*"));
        GameRun.Until(() => Directory.GetFiles("saves", "AutoSave*").Length == 3, 2000);
        Assert.Equal(new[] { "AutoSave0.save", "AutoSave1.save", "AutoSave2.save" }, Directory.GetFiles("saves", "AutoSave*").Select(Path.GetFileName).OrderBy(f => f));

        // After CloseAutoSave, deleted autosaves do not come back within 400 frames.
        GameMain.Instance.CloseAutoSave = true;
        Directory.GetFiles("saves", "AutoSave*").ToList().ForEach(File.Delete);
        GameRun.Frames(400);
        Assert.Empty(Directory.GetFiles("saves", "AutoSave*"));
    }

    [Fact]
    public void MenuLoadBringsTheSavedWorldBack()
    {
        GameRun.NewGame("3");
        GameRun.Until(() => World.Instance.HasTeacher);
        GameRun.Frames(30);
        // A ling source is added so the snapshot includes ling that the load must restore.
        World.Instance.map.Ling.AddLingSource(new List<int> { World.Instance.map.BornCenter }, 300f);
        MainManager.Instance.Pause();
        MainManager.Instance.DoSave("world");
        GameRun.Until(() => GameRun.Msg("存档完毕") != null, 300);
        string saved = Snap();
        LoadFromMenu("world");
        Assert.Equal(saved, Snap());
        // A ling source keeps its strength through the save: it holds, it does not sink.
        GameRun.Frames(1000);
        Assert.Equal(300f, World.Instance.map.Ling.GetLing(World.Instance.map.BornCenter));
    }

    [Fact]
    public void UnreadableSaveSendsTheMenuTheLoadFailMessage()
    {
        GameRun.Start("MainMenu", "-st");
        GameRun.Frames(2);
        // A valid head line followed by a body that is not JSON. The load enters GameWorld, fails
        // and returns to the menu with no game error set.
        File.WriteAllText("saves/broken.save", "#{\"V\":1.0,\"M\":0}\n{broken");
        UI_GameMenu menu = (UI_GameMenu)Wnd_MainMenu.Instance.contentPane;
        menu.m_n8.onClick.Call();
        Row(menu.m_n22, "broken").onClick.Call();
        menu.m_n24.onClick.Call();
        Assert.Equal("GameWorld", SceneManager.GetActiveScene().name);
        GameRun.Until(() => GameRun.Msg("存档读取失败") != null, 500);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Null(MainManager.Instance);
        Assert.Equal(g_emGameError.None, GameWatch.Instance.Error);
    }

    [Fact]
    public void HardcoreLoadsOnlyItsLastSave()
    {
        GameRun.NewGame("4", mode: g_emGameMode.HardCore);
        // In hardcore the name passed to DoSave is ignored: the save gets a time-based name, and
        // LoadFile points to it.
        MainManager.Instance.DoSave("ignored");
        GameRun.Until(() => GameRun.Msg("存档完毕") != null, 300);
        string name = GameWatch.Instance.LoadFile;
        Assert.Matches(TimeName, name);
        string older = File.ReadAllText($"saves/{name}.save");
        GameRun.Frames(30);
        // NeedSave rewrites that same file instead of adding one, so only one .save exists
        // afterward.
        MainManager.Instance.NeedSave();
        GameRun.Until(() => File.ReadAllText($"saves/{name}.save") != older, 300);
        GameRun.Frames(30);
        Assert.Single(Directory.GetFiles("saves", "*.save"));

        LoadFromMenu(name);
        Assert.Equal(g_emGameMode.HardCore, World.Instance.GameMode);
        Assert.Null(GameRun.Msg("逆转因果"));

        // Restoring the older content makes the save stale. Loading it shows the waited-for
        // message, drops both modes to Normal and brings a lightning weather.
        File.WriteAllText($"saves/{name}.save", older);
        LoadFromMenu(name);
        Assert.NotNull(GameRun.Msg("逆转因果"));
        Assert.Equal((g_emGameMode.Normal, g_emGameMode.Normal), (World.Instance.GameMode, GameWatch.Instance.Mode));
        GameRun.Until(() => MapRender.Instance.Strikes.Count > 0, 300);
        GameRun.OK("逆转因果");
        Assert.Equal("LightningStorm_Hack", World.Instance.Weather.CurWeather.Name);
    }

    [Fact]
    public void BackToMenuClosesTheGameWindowsAndTheWorld()
    {
        GameRun.NewGame("5");
        GameMenu.m_MainMenu.GetChildAt(0).onClick.Call();
        Wnd_NpcWork work = Wnd_NpcWork.Instance;
        Assert.True(work.isShowing);
        // Child 4 returns to the menu after a confirmation; world windows are disposed and the
        // singletons cleared.
        GameMenu.m_MainMenu.GetChildAt(4).onClick.Call();
        GameRun.OK("确定要返回主菜单吗");
        GameRun.Frames(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(work.isDisposed);
        Assert.False(Wnd_GameMain.Instance.isShowing);
        Assert.Null(MainManager.Instance);
        Assert.Null(World.Instance);
        Assert.True(Wnd_MainMenu.Instance.isShowing);
    }

    [Fact]
    public void QuittingAHardcoreGameAutosavesFirst()
    {
        GameRun.NewGame("6", mode: g_emGameMode.HardCore);
        // In hardcore, quitting is held back for a frame while an autosave runs, and it goes ahead
        // once the save is written.
        Application.Quit();
        GameRun.Frames(1);
        Assert.False(EngineLoop.QuitRequested);
        Assert.NotNull(GameRun.Msg("自动存档"));
        GameRun.Until(() => EngineLoop.QuitRequested, 300);
        Assert.Matches(TimeName, Path.GetFileNameWithoutExtension(Directory.GetFiles("saves", "*.save").Single()));
    }
}
