using System;
using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// Picks min..max of the player's living NPCs of a rank (Normal: any rank); the callback gets
/// their IDs.
/// </summary>
public class Wnd_SelectNpc : Wnd_SelectBase
{
    private Action<List<int>> callback;

    private readonly List<Npc> npcs = new List<Npc>();

    public static Wnd_SelectNpc Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_SelectNpc>(); }
    }

    /// <summary>
    /// selected: IDs picked at first; filter: who may be listed; tip: a row's tooltip; list: the
    /// NPCs to offer instead of the player's; selectedFirst: the picked ones go to the top.
    /// </summary>
    public void Select(Action<List<int>> cb, g_emNpcRank rank, int min, int max, List<int> selected = null, Func<Npc, bool> filter = null, string title = null, Func<Npc, string> tip = null, List<Npc> list = null, bool selectedFirst = false)
    {
        callback = cb;
        npcs.Clear();
        IEnumerable<Thing> all = list != null ? list : ThingMgr.Instance.GetThingList(g_emThingType.Npc) ?? new List<Thing>();
        foreach (Thing t in all)
        {
            Npc n = t as Npc;
            if (n == null || !n.IsValid || n.IsDeath || (list == null && !n.IsPlayerThing) || (rank != g_emNpcRank.Normal && n.Rank != rank) || (filter != null && !filter(n)))
            {
                continue;
            }
            npcs.Add(n);
        }
        if (selectedFirst && selected != null)
        {
            npcs.Sort((a, b) => selected.Contains(b.ID).CompareTo(selected.Contains(a.ID)));
        }
        List<string> names = new List<string>();
        List<int> picked = new List<int>();
        for (int i = 0; i < npcs.Count; i++)
        {
            names.Add(npcs[i].GetName());
            if (selected != null && selected.Contains(npcs[i].ID))
            {
                picked.Add(i);
            }
        }
        Fill(title ?? "选择角色", names, min, max, picked);
        if (tip != null)
        {
            for (int i = 0; i < npcs.Count; i++)
            {
                Item(i).tooltips = tip(npcs[i]);
            }
        }
    }

    protected override void OnOK(List<int> selected)
    {
        List<int> ids = new List<int>();
        foreach (int i in selected)
        {
            ids.Add(npcs[i].ID);
        }
        if (callback != null)
        {
            callback(ids);
        }
    }
}
