using System.Linq;
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

/// <summary>The names over things and areas, and the tip that follows the mouse.</summary>
public class ThingHUDTest
{
    static Vector2 ScreenToUI(Vector3 p) => GRoot.inst.GlobalToLocal(new Vector2(p.x, Screen.height - p.y));

    [Fact]
    public void NamesFollowTheirThingsAndTheTipFollowsTheMouse()
    {
        GameRun.NewGame("Taiyi", 0);
        GameRun.Until(() => Wnd_GameMain.Instance.isShowing);
        Map m = World.Instance.map;
        Camera cam = MapCamera.Instance.MainCamera;
        int[] free = GridMgr.Inst.GetAroundGrid(m.BornCenter, 8).Where(k => m.CheckDatakeyWalkAble(k) && m.Things.GetThingsAtGrid(k) == null).ToArray();
        ItemThing wheat = ThingMgr.Instance.AddItemThing(free[0], "Item_Wheat", m, 5);
        Wnd_ThingHUD hud = Wnd_ThingHUD.Get(wheat);
        UI_ThingHUD ui = (UI_ThingHUD)hud.contentPane;
        Assert.Equal(("小麦x5", 1), (ui.title, ui.m_Mode.selectedIndex));
        // Kept up on ThingUpdate (a count change) and UpdateThingHUD (the rate colours the name).
        wheat.ChangeCount(7);
        Assert.Equal("小麦x7", ui.title);
        wheat.SetRate(3);
        EventMgr.Instance.EventTrigger(g_emEvent.UpdateThingHUD, wheat);
        Assert.Equal("[color=#" + GameUlt.Color2HtmlString(GameDefine.GetRateColor(3)) + "]小麦[/color]x7", ui.title);
        // It stands over the item up close, and goes when zoomed out unless the item is selected.
        cam.orthographicSize = 6f;
        GameRun.Frames(1);
        Assert.True(hud.visible);
        Assert.Equal(ScreenToUI(cam.WorldToScreenPoint(wheat.ViewPos)), hud.xy);
        cam.orthographicSize = 10f;
        GameRun.Frames(1);
        Assert.False(hud.visible);
        UILogicMgr.Instance.OnMapClick(wheat.Pos, wheat.Key, 0);
        GameRun.Frames(1);
        Assert.True(hud.visible);

        // An Npc's bar shows what is left of its current toil.
        Npc a = m.Things.GetPlayerActiveNpcs()[0];
        UI_ThingHUD npc = (UI_ThingHUD)Wnd_ThingHUD.Get(a).contentPane;
        Assert.Equal((a.GetName(), 0), (npc.title, npc.m_Mode.selectedIndex));
        a.AddCommand("EatItem", wheat);
        GameRun.Until(() => a.JobEngine.CurJob != null && a.JobEngine.CurJob.GetCurToil().Progress > 0f, 3000);
        GameRun.Frames(1);
        Assert.True(npc.m_Progress.visible);
        Assert.Equal(1f - a.JobEngine.CurJob.GetCurToil().Progress, npc.m_Progress.fillAmount, 2);
        Assert.True(npc.parent.visible);

        // An area's name shows zoomed out, or while its kind is shown.
        AreaBase area = AreaMgr.Instance.CreateArea("Storage", free[1], m);
        UI_ThingHUD aui = (UI_ThingHUD)Wnd_ThingHUD.Get(null, area).contentPane;
        Assert.Equal((area.Name, 2), (aui.title, aui.m_Mode.selectedIndex));
        area.AddGrid(free[2]);
        GameRun.Frames(1);
        Assert.False(aui.visible);
        AreaMgr.Instance.Showing = "Storage";
        GameRun.Frames(1);
        Assert.True(aui.visible);

        Wnd_TipMouse.Instance.Show("提示");
        Input.SetMousePosition(new Vector3(300f, 200f));
        GameRun.Frames(1);
        Assert.Equal(ScreenToUI(new Vector3(300f, 200f)), Wnd_TipMouse.Instance.xy);
        Assert.Equal("提示", ((UI_Tip_Mouse)Wnd_TipMouse.Instance.contentPane).m_title.text);
    }
}
