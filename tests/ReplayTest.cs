using System.IO;
using System.Linq;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

public class ReplayTest
{
    static int Frame => World.Instance.FrameCount;

    // Walkable, seen cells near the first disciple with no plant or building, away from the NPCs.
    static int[] FreeCells(int k)
    {
        Map map = World.Instance.map;
        var npcs = ThingMgr.Instance.GetThingList(g_emThingType.Npc);
        GridMgr.Inst.Key2P(k, out int x, out int y);
        return Enumerable.Range(0, 400).Select(i => GridMgr.Inst.P2Key(x + i % 20 - 10, y + i / 20 - 10))
            .Where(c => GridMgr.Inst.KeyVaild(c) && map.CheckDatakeyWalkAble(c) && !map.IsInDark(c)
                && map.Things.GetThingAtGrid(c, g_emThingType.Plant) == null && map.Things.GetThingAtGrid(c, g_emThingType.Building) == null
                && npcs.All(n => GridMgr.Inst.sqrDistance(n.Key, c) > 9)).ToArray();
    }

    static UI_Wnd_GameMain Main => Wnd_GameMain.Instance.UIInfo;

    // The build button's list: a kind, an entry, and the stuff to build it of when it asks for one.
    static void Menu(int kind, int entry, string stuff = null)
    {
        Main.m_buildbnt.onClick.Call();
        Main.m_MainList.m_ListType.GetChildAt(kind).onClick.Call();
        Main.m_MainList.m_List.GetChildAt(entry).onClick.Call();
        if (stuff != null)
        {
            GList list = Main.m_MainList.m_StuffList;
            Enumerable.Range(0, list.numChildren).Select(list.GetChildAt).First(b => ((ThingDef)b.data).Name == stuff).onClick.Call();
        }
    }

    // Selects what is on the cell with a click on the map, then presses its button; the frame it is pressed at.
    static int Press(int key, string bnt)
    {
        GameRun.ClickMap(key);
        int frame = Frame;
        GList list = Main.m_thinginfo.m_cmdbnts;
        Enumerable.Range(0, list.numChildren).Select(list.GetChildAt).First(b => b.asButton.title == bnt).onClick.Call();
        GameRun.Frames(1);
        return frame;
    }

    /// <summary>
    /// A game started as the menu starts it records itself: areas and a building laid out on the
    /// map, the storage and production windows, a job unticked in the work window, a crop chosen
    /// for a plant area and a thing's button. The file played in a new game started on another
    /// seed brings the recorded seed back, and each command acts at its frame.
    /// </summary>
    [Fact]
    public void AGameRecordsItselfAndReplaysOnTheRecordedSeedAtTheFrames()
    {
        GameRun.NewGame("13");
        GameRun.Until(() => Wnd_GameMain.Instance.isShowing);
        int seed = World.Seed;
        Npc npc = ThingMgr.Instance.GetThingList(g_emThingType.Npc).Cast<Npc>().First(n => n.IsPlayerThing);
        int[] cells = FreeCells(npc.Key);
        Menu(1, 0);
        GameRun.ClickMap(cells[0]);
        Menu(1, 1);
        GameRun.ClickMap(cells[1]);
        GameRun.ClickMap(cells[2], 1);
        var storage = (AreaStorage)AreaMgr.Instance.CheckArea(cells[0], "Storage");
        var plant = (AreaPlant)AreaMgr.Instance.CheckArea(cells[1], "Plant");
        Press(cells[0], "仓库筛选");
        Wnd_StorageArea.Instance.contentPane.GetChild("list").asList.GetChildAt(0).onClick.Call();
        Wnd_StorageArea.Instance.contentPane.GetChild("ok").onClick.Call();
        Press(cells[1], "种植物");
        UI_Wnd_Select select = (UI_Wnd_Select)Wnd_SelectThing.Instance.contentPane;
        select.m_list.GetChildAt(World.Instance.map.Biomedef.PlantAble.IndexOf("Wheat")).onClick.Call();
        select.m_ok.onClick.Call();
        Main.m_MainMenu.GetChildAt(0).onClick.Call();
        GList rows = Wnd_NpcWork.Instance.UIInfo.m_n15;
        var row = (UI_NpcWorkCheckList)Enumerable.Range(0, rows.numChildren).Select(rows.GetChildAt).First(r => r.data == npc);
        bool job = npc.JobEngine.IsBehaviourEnable(g_emBehaviourWorkKind.Mine);
        row.m_n13.GetChildAt(System.Array.IndexOf(Wnd_NpcWork.Kinds, g_emBehaviourWorkKind.Mine)).onClick.Call();
        Assert.NotEqual(job, npc.JobEngine.IsBehaviourEnable(g_emBehaviourWorkKind.Mine));
        Wnd_NpcWork.Instance.UIInfo.m_frame.m_n5.onClick.Call();
        Menu(4, 2, "Item_GrayStone");
        GameRun.ClickMap(cells[2]);
        GameRun.ClickMap(cells[2], 1);
        var smelter = (BuildingThing)World.Instance.map.Things.GetThingAtGrid(cells[2], g_emThingType.Building);
        GameRun.Until(() => smelter.BuildingState == g_emBuildingState.Working, 20000);
        Press(cells[2], "生产");
        Wnd_BuildingProduce.Instance.UIInfo.m_SelectList.GetChildAt(1).onClick.Call();
        var tree = ThingMgr.Instance.GetThingList(g_emThingType.Plant).First(t => t.def.Name == "TreePine" && !World.Instance.map.IsInDark(t.Key));
        int last = Press(tree.Key, "砍伐");
        // Back in the menu the recording is closed.
        GameWatch.Instance.Back2Menu();
        GameRun.Frames(2);
        string file = Path.Combine(Path.GetTempPath(), "ReplayTest.rep");
        File.Copy(GFileUtil.LocateFile("/saves/Replay.rep"), file, true);

        GameRun.NewGame("another", 0, file);
        Assert.Equal(seed, World.Seed);
        GameRun.Until(() => Frame >= last, 30000);
        tree = ThingMgr.Instance.FindThingByID(tree.ID);
        Assert.Null(tree.CheckCommandSingle("Log"));
        GameRun.Until(() => Frame > last);
        Assert.NotNull(tree.CheckCommandSingle("Log"));
        smelter = (BuildingThing)ThingMgr.Instance.FindThingByID(smelter.ID);
        Assert.Equal(smelter.ProduceMachine.m_lisProduceMenu[1].name, smelter.ProduceMachine.CurTask.name);
        storage = (AreaStorage)AreaMgr.Instance.FindAreaByID(storage.ID);
        Assert.Equal(new[] { 0 }, storage.ExcludeItemLable);
        Assert.Equal("Wheat", ((AreaPlant)AreaMgr.Instance.FindAreaByID(plant.ID)).PlantName);
        Assert.NotEqual(job, ((Npc)ThingMgr.Instance.FindThingByID(npc.ID)).JobEngine.IsBehaviourEnable(g_emBehaviourWorkKind.Mine));
        File.Delete(file);
    }

    [Fact]
    public void AReplayThatCannotBeOpenedLeavesTheGameOnItsOwnSeed()
    {
        string missing = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".rep");
        GameRun.NewGame("abc", 0, missing);
        Assert.Equal(GameMain.Instance.Seed, World.Seed);
        KLog.Update();
        Assert.Contains("Replay Failed:" + missing, File.ReadAllText(GFileUtil.LocateFile("logs/XiaWorld.log")));
    }
}
