using System.Collections.Generic;
using FairyGUI;
using XiaWorld;
using XiaWorld.Fight;

/// <summary>
/// Shows the disciples a new game begins with (made by NpcRandomMechine); OK puts them on the map
/// at the born point as the player's workers and readies the player's start (World.PlayerReady).
/// It can't be closed otherwise.
/// </summary>
public class Wnd_NpcGentrate : Wnd_SelectBase
{
    private readonly List<Npc> npcs = new List<Npc>();

    public static Wnd_NpcGentrate Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_NpcGentrate>(); }
    }

    protected override void OnInit()
    {
        base.OnInit();
        closeButton = null;
        UIInfo.m_frame.m_n5.visible = false;
    }

    // objs[0]: the List<Npc> to show.
    protected override void OnShowUpdate(params object[] objs)
    {
        if (objs.Length == 0)
        {
            return;
        }
        npcs.Clear();
        npcs.AddRange((List<Npc>)objs[0]);
        List<string> names = new List<string>();
        foreach (Npc n in npcs)
        {
            names.Add(n.GetName());
        }
        Fill("门派弟子", names, 0, 0);
        for (int i = 0; i < npcs.Count; i++)
        {
            Item(i).tooltips = string.Format("{0} {1:N0}岁", npcs[i].Sex == g_emNpcSex.Female ? "女" : "男", npcs[i].Age);
        }
    }

    protected override void OnOK(List<int> selected)
    {
        __clickOK(null);
    }

    public void __clickOK(EventContext context)
    {
        Hide();
        Map map = World.Instance.map;
        foreach (Npc npc in npcs)
        {
            npc.ChangeRank(g_emNpcRank.Worker, true, false);
            NpcMgr.Instance.AddNpc(npc, map.RandomBronGrid(), map, g_emFightCamp.Player);
        }
        npcs.Clear();
        World.Instance.PlayerReady();
    }
}
