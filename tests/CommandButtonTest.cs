using System.Collections.Generic;
using System.IO;
using System.Linq;
using FairyGUI;
using XiaWorld;
using XiaWorld.Fight;
using XiaWorld.UI.InGame;
using Xunit;

/// <summary>The selected thing's command buttons in the main window, pressed on real things.</summary>
public class CommandButtonTest
{
    static Map M => World.Instance.map;
    static Queue<int> free;
    static GList Bnts => Wnd_GameMain.Instance.UIInfo.m_thinginfo.m_cmdbnts;
    static IEnumerable<GButton> All => Enumerable.Range(0, Bnts.numItems).Select(i => Bnts.GetChildAt(i).asButton);
    static string Shown() => string.Join(",", All.Select(b => b.title));
    static GButton Bnt(string name) => All.FirstOrDefault(b => b.title == name);
    static bool Lit(string name) => Bnt(name).selected;
    static UI_Wnd_Select Sel(Window w) => (UI_Wnd_Select)w.contentPane;
    static BuildingThing Building(string name, bool built = true) => ThingMgr.Instance.AddBuilding(free.Dequeue(), name, M, "Item_Wood", built);
    static ItemThing Item(string name) => ThingMgr.Instance.AddItemThing(free.Dequeue(), name, M);
    static Npc LastNpc(System.Func<Npc, bool> f) => ThingMgr.Instance.GetThingList(g_emThingType.Npc).Cast<Npc>().Last(f);

    static void NewWorld()
    {
        GameRun.NewGame("Taiyi", 0);
        GameRun.Until(() => Wnd_GameMain.Instance.isShowing);
        free = new Queue<int>(GridMgr.Inst.GetAroundGrid(M.BornCenter, 12).Where(k => M.CheckDatakeyWalkAble(k) && M.Things.GetThingsAtGrid(k) == null));
    }

    // Selects the thing (or the area on key) with a click on the map; the buttons shown then.
    static string Select(Thing t, int key = 0)
    {
        UnityEngine.Input.SetMousePosition(MapCamera.Instance.MainCamera.WorldToScreenPoint(t != null ? t.Pos : GridMgr.Inst.Grid2Postion(key)));
        UI_WorldLayer.Instance.contentPane.onClick.Call();
        GameRun.Frames(1);
        return Shown();
    }

    // Presses the button; whether it is lit then.
    static bool Press(string name)
    {
        Bnt(name).onClick.Call();
        GameRun.Frames(1);
        return Bnt(name)?.selected == true;
    }

    // The mode a press entered, left again.
    static void In(g_emUILogicMode mode, string press = null)
    {
        if (press != null)
            Press(press);
        Assert.Equal(mode, UILogicMgr.Instance.GetCurMode().Mode);
        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Select);
    }

    static void Pick(Window w, int row)
    {
        Sel(w).m_list.GetChildAt(row).onClick.Call();
        Sel(w).m_ok.onClick.Call();
        GameRun.Frames(1);
    }

    [Fact]
    public void BuildingButtons()
    {
        NewWorld();
        BuildingThing site = Building("Bed", false);
        Assert.Equal("取消建造", Select(site));
        Press("取消建造");
        Assert.False(site.IsValid || Wnd_GameMain.Instance.UIInfo.m_thinginfo.visible);
        BuildingThing bed = Building("Bed");
        Assert.Equal("指定归属,移动,拆除", Select(bed));
        Press("指定归属");
        Pick(Wnd_SelectNpc.Instance, 0);
        Assert.Equal(bed, M.Things.GetPlayerActiveNpcs()[0].Bed);
        Assert.True(Press("拆除"));
        Assert.False(Press("拆除") || bed.CheckCommandSingle("Dismantle") != null);
        // A move lays a blueprint; cancelling the move takes it away.
        Press("移动");
        GameRun.ClickMap(free.Peek());
        Thing to = M.Things.GetThingAtGrid(free.Dequeue(), g_emThingType.Building);
        Assert.False(Press("移动") || to.IsValid);
        Select(Building("Smelter"));
        Press("生产");
        Assert.True(Wnd_BuildingProduce.Instance.isShowing);
        BuildingThing stele = Building("Stele");
        Select(stele);
        Press("撰写内容");
        UI_Wnd_Message msg = (UI_Wnd_Message)((Window)GRoot.inst.GetChildAt(GRoot.inst.numChildren - 1)).contentPane;
        msg.m_input.text = "天道酬勤";
        msg.m_ok.onClick.Call();
        Assert.Equal("天道酬勤", stele.ExDesc);
        Select(Building("ZhenEye"));
        Assert.True(Press("激活"));
        Assert.False(Press("激活"));
        // The bell lights while its action waits, and a second press cancels it.
        BuildingThing bell = Building("Bell");
        Select(bell);
        Assert.True(Press("敲钟"));
        Assert.False(Press("敲钟") || bell.CheckCommandSingle("SimpleAction") != null);
        // Someone comes and lights the firecracker; while it bangs its button is gone.
        BuildingThing fire = Building("Firecracker");
        Select(fire);
        Assert.True(Press("点燃"));
        GameRun.Until(() => Bnt("点燃") == null, 3000);
        Assert.True(((BuildingHelperFirecracker)fire.Helper).Runing);
        BuildingThing shelf = Building("ItemShelf");
        Select(shelf);
        In(g_emUILogicMode.IndividualCommand, "放置物品");
        ItemThing wood = Item("Item_Wood");
        shelf.Bag.AddItem(wood);
        GameRun.Frames(1);
        Press("丢下物品");
        Assert.True(shelf.Bag.m_lisItems.Count == 0 && wood.AtG && !wood.IsHide);
        // The disciple owning a practice mat practises there.
        M.Things.GetPlayerActiveNpcs()[0].ChangeRank(g_emNpcRank.Disciple, true);
        BuildingThing mat = Building("PracticeMat");
        Select(mat);
        Press("指定归属");
        Pick(Wnd_SelectNpc.Instance, 0);
        NpcPractice p = mat.Owners[0].PropertyMgr.Practice;
        float v = p.Value;
        GameRun.Until(() => mat.Owners[0].Key == mat.Key && p.Value > v);
    }

    [Fact]
    public void ItemPlantAndAreaButtons()
    {
        NewWorld();
        ItemThing sword = Item("Item_Sword");
        Assert.Equal("装备给与,熔炼,禁用", Select(sword));
        Press("装备给与");
        Pick(Wnd_SelectNpc.Instance, 1);
        Assert.Equal(sword, M.Things.GetPlayerActiveNpcs()[1].CheckCommandSingle("EquipItem").Target);
        Assert.True(Press("禁用") && !sword.Actable && Bnt("熔炼") == null);
        Assert.False(Press("禁用") || !sword.Actable);
        // Only an inner disciple melts an item: its ling comes out as ling stones, one for each 500.
        ItemThing herb = Item("Item_MagicHerb");
        herb.AddLing(1000);
        Select(herb);
        Press("熔炼");
        GameRun.Frames(600);
        Assert.True(herb.IsValid);
        M.Things.GetPlayerActiveNpcs()[0].ChangeRank(g_emNpcRank.Disciple, true);
        GameRun.Until(() => !herb.IsValid);
        ItemThing stones = M.Things.GetItemAtGrid(herb.Key);
        Assert.Equal(("Item_LingStone", 2), (stones.def.Name, stones.Count));
        // A fabao goes to the array once there is one; the array's button takes it back.
        ItemThing fabao = Item("Item_FlySword");
        BuildingThing zhen = Building("ZhenEye");
        Select(fabao);
        GameRun.Until(() => Bnt("归阵") != null, 300);
        Press("归阵");
        Assert.NotNull(fabao.CheckCommandSingle("ZhenCarry"));
        Select(zhen);
        Assert.True(Lit("法宝归阵"));
        Assert.False(Press("法宝归阵") || fabao.CheckCommandSingle("ZhenCarry") != null);
        // A packed building installs through build mode; one whose building is gone is thrown away.
        ItemThing box = Item("Item_Wood");
        box.PackBuilding = Building("PracticeMat").ID;
        Select(box);
        In(g_emUILogicMode.Build, "安装");
        box.PackBuilding = 99999;
        Press("安装");
        Assert.False(box.IsValid);

        Assert.Equal("开采", Select(ThingMgr.Instance.GetThingList(g_emThingType.Plant).First(p => p.def.Name == "RockBrown")));
        Assert.True(Press("开采"));
        // A press is recorded by sort and index, and replays as the same press.
        string rep = Path.Combine(Path.GetTempPath(), "CommandButtonTest.rep");
        ReplayMgr.Instance.StartRecord(rep);
        Assert.False(Press("开采"));
        ReplayMgr.Instance.StopRecord();
        ReplayMgr.Instance.StartPlay(rep);
        GameRun.Frames(2);
        Assert.True(Lit("开采"));
        PlantThing crop = ThingMgr.Instance.AddPlantThing(free.Dequeue(), "Wheat", M);
        crop.GrowProgress = crop.HarvestProgress = 100;
        Assert.Equal("收获,移除", Select(crop));
        Press("收获");
        Assert.True(Press("移除") && !Lit("收获"));

        // Storage: tidying sends what lies there to be carried again; a kind left out goes to a store that takes it.
        int k = free.Dequeue();
        ItemThing stored = Item("Item_Wood"), blade = Item("Item_Sword");
        AreaBase store = AreaMgr.Instance.CreateArea("Storage", k, M), other = AreaMgr.Instance.CreateArea("Storage", free.Dequeue(), M);
        store.AddGrid(stored.Key);
        store.AddGrid(blade.Key);
        stored.RemoveCommand("Carry");
        Assert.Equal("仓库筛选,重新整理,删除区域", Select(null, k));
        Press("重新整理");
        Assert.NotNull(stored.CheckCommandSingle("Carry"));
        for (int i = 0; i < 6; i++) // room for the other things lying about
            other.AddGrid(free.Dequeue());
        Press("仓库筛选");
        Pick(Wnd_StorageArea.Instance, (int)g_emItemLable.Weapon);
        GameRun.Until(() => AreaMgr.Instance.CheckArea(blade.Key, null) == other);
        AreaPlant field = (AreaPlant)AreaMgr.Instance.CreateArea("Plant", k = free.Dequeue(), M);
        Assert.Equal("种植物,删除区域", Select(null, k));
        Press("种植物");
        Pick(Wnd_SelectThing.Instance, M.Biomedef.PlantAble.IndexOf("Wheat"));
        Assert.Equal("Wheat", field.PlantName);
        GameRun.Until(() => M.Things.GetThingAtGrid(k, g_emThingType.Plant)?.def.Name == "Wheat"); // workers sow it
        Press("删除区域");
        Assert.False(field.m_lisGrids.Count > 0 || Wnd_GameMain.Instance.UIInfo.m_thinginfo.visible);
    }

    [Fact]
    public void NpcAndFightButtons()
    {
        NewWorld();
        List<Npc> people = M.Things.GetPlayerActiveNpcs();
        Npc a = people[0], b = people[1], c = people[2];
        Assert.Equal("装备道具,食用", Select(a));
        a.PropertyMgr.Practice.GongStateLevel = 2;
        GameRun.Frames(1);
        Press("晋升内门");
        // A disciple's refining buttons show, but can't be pressed without a furnace.
        Assert.Equal("装备道具,食用,拜师,画符,炼宝,炼丹", Shown());
        Assert.Equal("True,True,True,True,False,False", string.Join(",", All.Select(x => x.enabled)));
        In(g_emUILogicMode.Select, "炼宝");
        b.ChangeRank(g_emNpcRank.Disciple, true);
        b.PropertyMgr.Practice.GongStateLevel = 3;
        Press("拜师");
        Pick(Wnd_SelectNpc.Instance, 0);
        Assert.True(Lit("拜师") && a.PropertyMgr.Practice.WaitMasterID == b.ID);
        Assert.False(Press("拜师") || a.PropertyMgr.Practice.IsWaitReceive());
        // Asked again, the master takes the apprentice, who may then be taught.
        Press("拜师");
        Pick(Wnd_SelectNpc.Instance, 0);
        GameRun.Until(() => !a.PropertyMgr.Practice.IsWaitReceive());
        Assert.True(a.PropertyMgr.Practice.MasterID == b.ID && b.PropertyMgr.Practice.ApprenticeList.Contains(a.ID));
        Assert.Contains("传授", Select(b));
        Select(a);
        // The pill list marks what the alchemist lacks; with the ling a pill is picked, then its furnace.
        Building("DanFurnace");
        GameRun.Until(() => Bnt("炼丹").enabled, 300);
        Press("炼丹");
        GObject row = Sel(Wnd_SelectCommon.Instance).m_list.GetChildAt(0);
        Assert.False(row.enabled);
        Assert.Contains("需要灵气:200", row.tooltips);
        a.AddLing(300);
        Press("炼丹");
        Pick(Wnd_SelectCommon.Instance, 0);
        In(g_emUILogicMode.IndividualCommand);
        a.PropertyMgr.Practice.TouchNeck = true;
        // Refined at the furnace for Rate² × 500 ling (kept at the neck), at the rate shown (here sure), a sword becomes a fabao.
        a.PropertyMgr.SkillData.AddSkillExp(g_emNpcSkillType.Manual, 40000);
        a.AddLing(500);
        float ling = a.LingV;
        BuildingThing furnace = ThingMgr.Instance.AddBuilding(free.Last(k => !M.IsInDark(k)), "RefiningFurnace", M, "Item_Wood", true);
        ItemThing blade = Item("Item_Sword"), paper = Item("Item_SpellLv3");
        GameRun.Until(() => Bnt("炼宝").enabled, 300);
        void Refine(ItemThing it)
        {
            Press("炼宝");
            GameRun.ClickMap(it.Key);
            GameRun.Until(() => !Lit("炼宝"));
        }
        Refine(blade);
        // Unskilled, a Rate 3 paper's rate is 0: its 4500 ling go, it stays paper.
        a.PropertyMgr.SkillData.AddSkillExp(g_emNpcSkillType.Manual, -40000);
        a.AddLing(4500);
        Refine(paper);
        Assert.True(GridMgr.Inst.GetNeighbor(furnace.Key).Contains(a.Key) && a.CheckEquipCell(blade) == EquipCellType.Fabao && paper.EquptData == null);
        Assert.Equal(ling - 500, a.LingV, 5f); // the map's ling seeps in meanwhile
        // A painted charm spends 200 ling; a cancelled one is gone.
        void Paint()
        {
            Press("画符");
            GameRun.ClickMap(paper.Key);
            Pick(Wnd_FuPatinter.Instance, 0);
            ((UI_Wnd_Message)GameRun.Msg().contentPane).m_slider.value = 50;
            GameRun.OK();
        }
        Paint();
        Thing charm = ThingMgr.Instance.FindThingByID(a.CheckCommandSingle("PaintCharm").WorkParam2);
        Assert.False(Press("画符") || charm.IsValid);
        Paint();
        GameRun.Until(() => !paper.IsValid);
        Assert.Equal(ling - 700, a.LingV, 5f);
        GameRun.Frames(1);
        Press("突破");
        Assert.True(Wnd_BrokenNeck.Instance.isShowing);
        // A picking button enters its mode, or cancels the command it gave, marked on the map.
        In(g_emUILogicMode.IndividualCommand, "装备道具");
        ItemThing sword = Item("Item_Sword");
        a.AddCommand("EquipItem", sword);
        GameRun.Frames(1);
        Assert.True(Lit("装备道具"));
        Assert.Equal(sword.ViewPos, UnityEngine.GameObject.Find("SelectObj(Clone)").transform.position);
        Assert.False(Press("装备道具") || a.CheckCommandSingle("EquipItem") != null);
        c.JobEngine.BeginJobImmediately(JobMgr.Instance.CreateJob("JobSleep", null));
        c.Needs.AddNeedValue(g_emNeedType.Rest, -90f);
        Select(c);
        Press("叫醒");
        GameRun.Frames(100); // called up, it doesn't go back to sleep
        Assert.False(c.IsSleeping || c.PropertyMgr.FindModifier("SysCallUp") == null);
        c.AddCommand("GoMapExplore");
        GameRun.Frames(1);
        Assert.False(Press("历练"));
        // Asked once all is taught (TeachFlag 4), the teacher goes with its farewell.
        GameRun.Until(() => Wnd_TalkPanel.Instance.isShowing);
        var talk = (UI_Wnd_TalkPanel)Wnd_TalkPanel.Instance.contentPane;
        talk.m_n3.onClick.Call();
        Npc teacher = ModifierTest.Teacher();
        teacher.SetSpecialFlag(g_emNpcSpecailFlag.TeachFlag, 4);
        Select(teacher);
        Press("请教");
        GameRun.Until(() => talk.m_text.text == UILogicMgr.Instance.GetTeacherData(10004));
        talk.m_n3.onClick.Call();
        GameRun.Frames(2);
        Assert.Equal(1, GameEventMgr.Instance.GetEventCount("10025"));

        // Walkers: persuaded by a chosen disciple, or taken in.
        M.AddWalker("Human", 1, "求助", 1);
        Npc walker = LastNpc(n => true);
        Assert.Equal("帮助,劝说,驱逐", Select(walker));
        Press("劝说");
        Assert.Equal("成功率:100%\n", Sel(Wnd_SelectNpc.Instance).m_list.GetChildAt(0).tooltips);
        Pick(Wnd_SelectNpc.Instance, 0);
        Assert.Equal(a.ID, ((CommandWalkerHelp)walker.CheckCommandSingle("WalkerPersuade")).BindNpc);
        M.AddJoiner("Human", 1, 0);
        Npc joiner = LastNpc(n => true);
        Assert.Equal("收留,驱逐", Select(joiner));
        Assert.True(Press("收留"));
        GameRun.Until(() => joiner.IsPlayerThing, 6000);
        // Animals and bodies.
        Npc rabbit = LastNpc(n => n.def.Name == "Rabbit");
        Select(rabbit);
        Assert.True(Press("狩猎"));
        // The hunted body gets the Slaughter order.
        GameRun.Until(() => rabbit.CheckCommandSingle("Slaughter") != null);
        Assert.Equal("屠宰,移动,埋葬", Select(rabbit));
        // A slaughtered body goes, its race's products drop.
        Npc wolf = ThingMgr.Instance.AddNpc("Wolf", free.Dequeue(), M, g_emFightCamp.Enemy);
        wolf.PropertyMgr.BodyData.Kill();
        Select(wolf);
        Press("屠宰");
        GameRun.Until(() => !wolf.IsValid);
        Assert.Equal("Item_Meat", M.Things.GetItemAtGrid(wolf.Key).def.Name);
        Npc bandit = ThingMgr.Instance.AddNpc("Human", free.Dequeue(), M, g_emFightCamp.Enemy);
        bandit.PropertyMgr.BodyData.Kill();
        Assert.Equal("喂食,搜索,移动", Select(bandit));
        // A body that can't act is carried to the cell picked for it.
        Press("移动");
        int to = free.Dequeue();
        Select(null, to);
        GameRun.Until(() => bandit.Key == to && bandit.AtG);
        // One that can't act is fed: another brings the item and it is eaten.
        c.HealthState = g_emNpcHealthState.Dying;
        ItemThing wheat = Item("Item_Wheat");
        Select(c);
        Press("喂食");
        Select(wheat);
        GameRun.Until(() => !wheat.IsValid);
        c.PropertyMgr.Practice.Magics.Add("RobBodyLow");
        c.PropertyMgr.BodyData.Kill();
        Assert.Equal("喂食,阴神夺舍", Select(c));
        // In a fight the fight table shows instead: attack picks a target, running away ends it.
        b.FightWith(ThingMgr.Instance.AddNpc("Wolf", free.Dequeue(), M, g_emFightCamp.Enemy));
        Assert.Equal("攻击,逃跑", Select(b));
        In(g_emUILogicMode.IndividualCommand, "攻击");
        Press("逃跑");
        Assert.True(!b.FightBody.IsFighting && b.FightBody.RunAway > 170f && b.JobEngine.CurJob is JobRunAway);
    }
}
