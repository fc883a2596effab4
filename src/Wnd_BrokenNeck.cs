using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// Asks to try a breakthrough; OK enters the mode that picks where the NPC will do it.
/// </summary>
public class Wnd_BrokenNeck : Wnd_SelectBase
{
    private Npc npc;

    public static Wnd_BrokenNeck Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_BrokenNeck>(); }
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        if (objs.Length == 0)
        {
            return;
        }
        npc = objs[0] as Npc;
        Fill("突破", new List<string>(), 0, 0);
        UIInfo.m_desc.text = string.Format("{0}将尝试突破当前境界。\n请选择突破的地点，五行相合之处更容易成功。", npc.GetName());
    }

    protected override void OnOK(List<int> selected)
    {
        UILogicMgr.Instance.ChangeMode(g_emUILogicMode.IndividualCommand, null, npc, g_emIndividualCommandType.BrokenNeck);
    }
}
