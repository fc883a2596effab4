using System.IO;
using System.Linq;
using XiaWorld;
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

    static void Drag(int a, int b)
    {
        UILogicMgr.Instance.OnMapDragBegin(GridMgr.Inst.Grid2Postion(a), a, 0);
        UILogicMgr.Instance.OnMapDragEnd(GridMgr.Inst.Grid2Postion(b), b, 0);
        GameRun.Frames(3);
    }

    static void Click(int key, int bnt)
    {
        UILogicMgr.Instance.OnMapClick(GridMgr.Inst.Grid2Postion(key), key, bnt);
        GameRun.Frames(3);
    }

    /// <summary>
    /// Records the player's map clicks, drags and mode changes, the storage and production windows,
    /// and the commands of the other kinds, then plays the file in a new game started on another
    /// seed: the recorded seed comes back and each command acts at its frame.
    /// </summary>
    [Fact]
    public void RecordedCommandsReplayOnTheRecordedSeedAtTheirFrames()
    {
        string file = Path.Combine(Path.GetTempPath(), "ReplayTest.rep");
        GameRun.NewGame("12");
        int seed = World.Seed;
        ReplayMgr.Instance.StartRecord(file);
        Npc npc = ThingMgr.Instance.GetThingList(g_emThingType.Npc).Cast<Npc>().First(n => n.IsPlayerThing);
        int[] cells = FreeCells(npc.Key);
        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Area, null, 0);
        Drag(cells[0], cells[0]);
        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Area, null, 1);
        Drag(cells[1], cells[1]);
        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Build, null, "Smelter", ThingMgr.Instance.GetDef(g_emThingType.Item, "Item_GrayStone"));
        Click(cells[2], 0);
        Click(cells[2], 1);
        Click(cells[2], 0);
        var smelter = (BuildingThing)UILogicMode_Select.Instance.CurSelectThing;
        Wnd_BuildingProduce.Instance.ShowOrUpdate();
        Wnd_BuildingProduce.Instance.UIInfo.m_SelectList.GetChildAt(1).onClick.Call();
        var storage = (AreaStorage)AreaMgr.Instance.CheckArea(cells[0], "Storage");
        var plant = (AreaPlant)AreaMgr.Instance.CheckArea(cells[1], "Plant");
        Wnd_StorageArea.Instance.Select(storage);
        Wnd_StorageArea.Instance.contentPane.GetChild("list").asList.GetChildAt(0).onClick.Call();
        Wnd_StorageArea.Instance.contentPane.GetChild("ok").onClick.Call();
        GameRun.Frames(3);
        var plans = new g_emTimePlanning[24];
        plans[5] = (g_emTimePlanning)2;
        var tree = ThingMgr.Instance.GetThingList(g_emThingType.Plant).First(t => t.def.Name == "TreePine");
        bool job = npc.JobEngine.IsBehaviourEnable(g_emBehaviourWorkKind.Mine);
        // The kinds no window here records are recorded as their capture constructors make them.
        ReplayMgr.Instance.Record(new ReplayCommandPlantArea(plant, "Wheat"));
        GameRun.Frames(3);
        ReplayMgr.Instance.Record(new ReplayCommandNpcJob(npc, g_emBehaviourWorkKind.Mine, !job));
        ReplayMgr.Instance.Record(new ReplayCommandSchoolPlan(plans, 7, true));
        GameRun.Frames(3);
        int last = Frame;
        ReplayMgr.Instance.Record(new ReplayCommandThingBnt(tree, null, g_emSelectThingSort.Plant, 2));
        ReplayMgr.Instance.StopRecord();

        GameRun.NewGame("another", 0, file);
        Assert.Equal(seed, World.Seed);
        GameRun.Until(() => Frame >= last);
        tree = ThingMgr.Instance.FindThingByID(tree.ID);
        Assert.Null(tree.CheckCommandSingle("Log"));
        GameRun.Until(() => Frame > last);
        Assert.NotNull(tree.CheckCommandSingle("Log"));
        smelter = (BuildingThing)ThingMgr.Instance.FindThingByID(smelter.ID);
        Assert.Equal("Smelter", smelter.def.Name);
        Assert.Equal(1, smelter.ProduceMachine.GetTaskCount());
        Assert.Equal(smelter.ProduceMachine.m_lisProduceMenu[1].name, smelter.ProduceMachine.CurTask.name);
        storage = (AreaStorage)AreaMgr.Instance.FindAreaByID(storage.ID);
        Assert.Equal(new[] { 0 }, storage.ExcludeItemLable);
        Assert.Equal("Wheat", ((AreaPlant)AreaMgr.Instance.FindAreaByID(plant.ID)).PlantName);
        Assert.Equal(!job, ((Npc)ThingMgr.Instance.FindThingByID(npc.ID)).JobEngine.IsBehaviourEnable(g_emBehaviourWorkKind.Mine));
        Assert.Equal((g_emTimePlanning)2, SchoolMgr.Instance.Plans[5]);
        Assert.Equal(2, SchoolMgr.Instance.FoodIndex);
        Assert.True(SchoolMgr.Instance.AutoCook);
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
