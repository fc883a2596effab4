using System;
using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// Shows cultivation methods (all of them when no list is given) with the one named picked and
/// described; OK passes the picked method's name to the callback.
/// </summary>
public class Wnd_SelectGongs2 : Wnd_SelectBase
{
    private Action<string> callback;

    private List<string> gongs;

    public static Wnd_SelectGongs2 Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_SelectGongs2>(); }
    }

    public void Select(Action<string> cb, List<string> list, string select)
    {
        callback = cb;
        gongs = list != null ? list : PracticeMgr.Instance.GetAllGongName();
        List<string> names = new List<string>();
        foreach (string g in gongs)
        {
            GongDef def = PracticeMgr.Instance.GetGongDef(g);
            names.Add(def != null ? def.DisplayName : g);
        }
        int index = gongs.IndexOf(select);
        Fill("功法", names, 1, 1, index >= 0 ? new[] { index } : null);
        for (int i = 0; i < gongs.Count; i++)
        {
            GongDef def = PracticeMgr.Instance.GetGongDef(gongs[i]);
            Item(i).tooltips = def != null ? def.Desc : null;
        }
        if (index >= 0)
        {
            OnPick(index);
        }
    }

    protected override void OnOK(List<int> selected)
    {
        if (callback != null)
        {
            callback(gongs[selected[0]]);
        }
    }
}
