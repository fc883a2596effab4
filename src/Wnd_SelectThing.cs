using System;
using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// Picks one def of a kind from a list of def names; the callback gets its name. showDesc puts
/// each def's description in its tooltip; enable, when given, says which can be picked.
/// </summary>
public class Wnd_SelectThing : Wnd_SelectBase
{
    private Action<string> callback;

    private List<string> defs;

    public static Wnd_SelectThing Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_SelectThing>(); }
    }

    public void Select(List<string> defnames, Action<string> cb, string title, g_emThingType type, bool showDesc = false, Func<string, bool> enable = null)
    {
        callback = cb;
        defs = defnames != null ? defnames : new List<string>();
        List<string> names = new List<string>();
        foreach (string n in defs)
        {
            ThingDef def = ThingMgr.Instance.GetDef(type, n);
            names.Add(def != null ? def.ThingName : n);
        }
        Fill(title, names, 1, 1);
        for (int i = 0; i < defs.Count; i++)
        {
            ThingDef def = ThingMgr.Instance.GetDef(type, defs[i]);
            if (def != null)
            {
                Item(i).icon = def.GetTexPath();
                Item(i).tooltips = showDesc ? def.Desc : null;
            }
            Item(i).enabled = enable == null || enable(defs[i]);
        }
    }

    protected override void OnOK(List<int> selected)
    {
        if (callback != null)
        {
            callback(defs[selected[0]]);
        }
    }
}
