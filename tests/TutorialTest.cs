using System.Linq;
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

public class TutorialTest
{
    static UI_Wnd_GameMain Main => Wnd_GameMain.Instance.UIInfo;

    static T Find<T>(int id) where T : Thing => (T)ThingMgr.Instance.FindThingByID(id);

    /// <summary>Reads n lines of talk or help pages, closing each with its button.</summary>
    static void Read(int n)
    {
        for (int i = 0; i < n; i++)
        {
            GameRun.Until(() => Wnd_TalkPanel.Instance.isShowing || Wnd_Teach.Instance.isShowing, 20000);
            if (Wnd_TalkPanel.Instance.isShowing)
            {
                ((UI_Wnd_TalkPanel)Wnd_TalkPanel.Instance.contentPane).m_n3.onClick.Call();
            }
            else
            {
                ((UI_Wnd_Teach)Wnd_Teach.Instance.contentPane).m_ok.onClick.Call();
            }
            GameRun.Frames(1);
        }
    }

    /// <summary>Clicks what the mask leaves open once it is shown; the mask goes.</summary>
    static void Press(System.Func<GObject> obj)
    {
        GameRun.Until(() => Wnd_TeachMash.Instance.isShowing && !Wnd_TalkPanel.Instance.isShowing, 20000);
        obj().onClick.Call();
        GameRun.Until(() => !Wnd_TeachMash.Instance.isShowing, 2);
    }

    /// <summary>Waits for the task panel's text, then clicks the thing's cell on the map.</summary>
    static void Click(string task, Thing t)
    {
        GameRun.Until(() => Main.m_teach.visible && Main.m_teach.title == task, 20000);
        GameRun.Frames(2);
        GameRun.ClickMap(t.Key);
    }

    [Fact]
    public void TutorialPlaysThroughToTheMainMenu()
    {
        // Begun from the menu a game went back to: the game's main window lives on into the tutorial.
        GameRun.NewGame();
        GameWatch.Instance.Back2Menu();
        GameRun.Frames(2);
        ((UI_GameMenu)Wnd_MainMenu.Instance.contentPane).m_n32.onClick.Call();
        Read(5);

        Npc zj = Find<Npc>(241767);
        Npc master = Find<Npc>(112696);
        Click("查看情绪面板", Find<Npc>(118757));
        Press(() => Main.m_thinginfo.m_NpcInfoBnts.GetChildAt(0));
        UI_Wnd_NpcInfo info = Wnd_NpcInfo.Instance.UIInfo;
        Press(() => info.m_NpcInfoBnts.GetChildAt(1));
        Assert.Equal(1, info.m_page.selectedIndex);
        Press(() => info.m_n116);
        Press(() => Wnd_NpcInfo.Instance.closeButton);
        Assert.False(Wnd_NpcInfo.Instance.isShowing);
        // The world runs again for the invasion once the panel steps are over.
        Read(2);
        GameRun.Until(() => MainManager.Instance.Runing, 2);
        Read(8);

        Click("选中需要装备符咒的角色。", zj);
        Press(() => Main.m_thinginfo.m_cmdbnts.GetChildAt(0));
        // Once the mask goes, only zj may be selected again, as before it.
        Assert.Equal(zj.ID, UILogicMode_Select.Instance.JustThing);
        Assert.Equal(g_emUILogicMode.IndividualCommand, UILogicMgr.Instance.GetCurMode().Mode);
        ItemThing charm = ThingMgr.Instance.GetThingList(g_emThingType.Item).OfType<ItemThing>().Single(i => i.def.Name == "Item_SpellLv3");
        Click("点击[太阳符]完成装备命令。", charm);
        // zj walks to the charm and wears it while the world runs.
        Read(2);
        Assert.Contains(charm, zj.Equip.GetItems(EquipCellType.Treasure));

        Read(1);
        Press(() => Main.m_cmds.GetChildAt(2));
        Thing mine = Find<Thing>(988);
        Click("发布开采命令", mine);
        Read(2);
        Press(() => Main.m_gameplay.GetChildAt(3));
        Assert.Equal(3f, Time.timeScale);
        Read(2);
        Assert.False(mine.IsValid);
        Assert.Equal(1f, Time.timeScale);

        Read(1);
        BuildingThing smelter = Find<BuildingThing>(266708);
        Click("选择熔炉。", smelter);
        Press(() => Main.m_thinginfo.m_cmdbnts.GetChildAt(0));
        UI_Wnd_BuildingProduce produce = Wnd_BuildingProduce.Instance.UIInfo;
        Press(() => produce.m_SelectList.GetChildAt(2));
        Assert.Equal("Item_SilverBlock", smelter.ProduceMachine.CurTask.thingDef.Name);
        Press(() => produce.m_frame.m_n5);
        // The smelter makes the blocks from the ore zj mined; then the master speaks.
        Read(5);

        Press(() => Main.m_buildbnt);
        Press(() => Main.m_MainList.m_ListType.GetChildAt(4));
        Press(() => Main.m_MainList.m_List.GetChildAt(10));
        Press(() => Main.m_MainList.m_StuffList.GetChildAt(1));
        Assert.Equal(g_emUILogicMode.Build, UILogicMgr.Instance.GetCurMode().Mode);
        GameRun.ClickMap(13005);
        BuildingThing ding = (BuildingThing)World.Instance.map.Things.GetThingAtGrid(13005, g_emThingType.Building);
        Assert.Equal(("ShuiDing", "Item_SilverBlock"), (ding.def.Name, ding.StuffName));

        Read(2);
        Press(() => Main.m_MainMenu.GetChildAt(0));
        UI_Wnd_NpcWork work = Wnd_NpcWork.Instance.UIInfo;
        UI_NpcWorkCheckList row = (UI_NpcWorkCheckList)work.m_n15.GetChildAt(9);
        Assert.Equal(zj.GetName(), row.m_name.text);
        Assert.False(zj.JobEngine.IsBehaviourEnable(g_emBehaviourWorkKind.Build));
        Press(() => row.m_n13.GetChildAt(4));
        Assert.True(zj.JobEngine.IsBehaviourEnable(g_emBehaviourWorkKind.Build));
        Press(() => work.m_frame.m_n5);

        // zj builds the cauldron, opens the array; the master breaks through and the attackers die.
        Read(3);
        Assert.Equal(g_emBuildingState.Working, ding.BuildingState);
        Assert.Equal(BuildingHelperZhen.ZhenState.Open, (Find<BuildingThing>(82091).Helper as BuildingHelperZhen).State);
        Assert.True(master.PropertyMgr.Practice.GoldLevel > 0);
        Read(2);
        Assert.All(new[] { 169603, 169609, 169615, 169620, 169627 }, id => Assert.True(Find<Npc>(id).IsDeath));
        Read(2);
        GameRun.Until(() => Wnd_MainMenu.Instance != null && Wnd_MainMenu.Instance.isShowing, 500);
    }
}
