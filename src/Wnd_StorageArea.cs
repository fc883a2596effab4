using System;
using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// The storage filter: each item label is picked when the area takes it. OK stores the labels
/// left out as the area's excluded ones and clears out the items it no longer takes (recorded
/// for replays).
/// </summary>
public class Wnd_StorageArea : Wnd_SelectBase
{
    private static readonly g_emItemLable[] Lables = (g_emItemLable[])Enum.GetValues(typeof(g_emItemLable));

    private AreaStorage area;

    public static Wnd_StorageArea Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_StorageArea>(); }
    }

    public void Select(AreaStorage a)
    {
        area = a;
        List<string> names = new List<string>();
        List<int> taken = new List<int>();
        for (int i = 0; i < Lables.Length; i++)
        {
            names.Add(Lables[i].ToString());
            if (!a.ExcludeItemLable.Contains((int)Lables[i]))
            {
                taken.Add(i);
            }
        }
        Fill("仓库筛选", names, 0, Lables.Length, taken);
    }

    protected override void OnOK(List<int> selected)
    {
        List<g_emItemLable> excluded = new List<g_emItemLable>();
        for (int i = 0; i < Lables.Length; i++)
        {
            if (!selected.Contains(i))
            {
                excluded.Add(Lables[i]);
            }
        }
        ReplayCommandStorageArea cmd = new ReplayCommandStorageArea(area, excluded);
        if (ReplayMgr.Instance != null)
        {
            ReplayMgr.Instance.Record(cmd);
        }
        cmd.Do();
    }
}
