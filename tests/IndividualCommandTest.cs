using System.Linq;
using UnityEngine;
using XiaWorld;
using XiaWorld.Fight;
using XiaWorld.UI.InGame;
using Xunit;

/// <summary>The mode that picks one character's target on the map, stepped with the mouse.</summary>
public class IndividualCommandTest
{
    static string Head => Wnd_GameMain.Instance.UIInfo.m_headmsg.text;

    static void Enter(Thing who, g_emIndividualCommandType type)
    {
        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, null, who, type);
        Assert.False(MainManager.Instance.Runing);
    }

    // The mouse over a point while the mode steps; the colour of the line to it.
    static Color Hover(Vector3 pos)
    {
        Input.SetMousePosition(MapCamera.Instance.MainCamera.WorldToScreenPoint(pos));
        GameRun.Frames(3);
        return MapRender.Instance.LineView.lines[999].startColor;
    }

    // A click on the map; the mode is left for the select mode and the game runs again.
    static void Click(int bnt = 0)
    {
        (bnt == 0 ? UI_WorldLayer.Instance.contentPane.onClick : UI_WorldLayer.Instance.contentPane.onRightClick).Call();
        GameRun.Frames(1);
        Assert.Equal(g_emUILogicMode.Select, UILogicMgr.Instance.GetCurMode().Mode);
        Assert.True(MainManager.Instance.Runing && !Wnd_GameMain.Instance.UIInfo.m_headmsg.visible);
    }

    [Fact]
    public void ItemNpcBuildingAndPointTargetsAreCheckedThenGiven()
    {
        GameRun.NewGame("Taiyi", 0);
        GameRun.Until(() => Wnd_GameMain.Instance.isShowing && MainManager.Instance.Runing);
        Map m = World.Instance.map;
        Npc a = m.Things.GetPlayerActiveNpcs()[0];
        int[] free = GridMgr.Inst.GetAroundGrid(m.BornCenter, 8).Where(k => m.CheckDatakeyWalkAble(k) && m.Things.GetThingsAtGrid(k) == null).ToArray();
        ItemThing wood = ThingMgr.Instance.AddItemThing(free[0], "Item_Wood", m);
        ItemThing wheat = ThingMgr.Instance.AddItemThing(free[1], "Item_Wheat", m, 3);
        // An item: a wrong one is shown red with its reason, a right one green and marked.
        Enter(a, g_emIndividualCommandType.EatItem);
        Assert.Equal("请选择要吃掉的道具", Head);
        Assert.Equal(Color.red, Hover(wood.Pos));
        Assert.Equal("<font color=#FF0000>该物品不能食用</font>", Head);
        Assert.Equal(Color.green, Hover(wheat.Pos));
        Assert.Equal(wheat.Pos, GameObject.Find("SelectObj(Clone)").transform.position);
        Click();
        Assert.Equal(wheat, a.CheckCommandSingle("EatItem").Target);
        // An Npc, found by its collider: attacking oneself is refused, a wolf is fought.
        Npc wolf = ThingMgr.Instance.AddNpc("Wolf", free[2], m, g_emFightCamp.Enemy);
        Enter(a, g_emIndividualCommandType.Attack);
        Assert.Equal(Color.red, Hover(a.Pos));
        UI_WorldLayer.Instance.contentPane.onClick.Call();
        Assert.Equal(Color.green, Hover(wolf.Pos));
        Click();
        Assert.Equal(wolf.FightBody, a.FightBody.Target);
        // A building: a body goes to a grave; a grid point: a body is carried there.
        Npc body = ThingMgr.Instance.AddNpc("Human", free[3], m, g_emFightCamp.Enemy);
        body.PropertyMgr.BodyData.Kill();
        body.ChangeToCorpse();
        BuildingThing coffin = ThingMgr.Instance.AddBuilding(free[4], "Coffin", m, "Item_Wood", true);
        Enter(body, g_emIndividualCommandType.Bury);
        Assert.Equal(Color.green, Hover(coffin.Pos));
        Click();
        Assert.Equal(coffin, ((CommandBuryMe)body.CheckCommandSingle("BuryMe")).Building);
        Enter(body, g_emIndividualCommandType.MoveNpc);
        Hover(GridMgr.Inst.Grid2Postion(free[5]));
        Click();
        Assert.Equal(free[5], body.CheckCommandSingle("MoveNpc").Key);
        // A right click leaves without giving anything.
        Enter(a, g_emIndividualCommandType.EquipItem);
        Click(1);
        Assert.Null(a.CheckCommandSingle("EquipItem"));
    }
}
