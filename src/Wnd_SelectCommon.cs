using System;
using System.Collections.Generic;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// Picks min..max rows of a list of names; the callback gets the picked indexes. Rows whose
/// enables entry is false are shown grey and can't be picked; render dresses each row.
/// </summary>
public class Wnd_SelectCommon : Wnd_SelectBase
{
    private Action<List<int>> callback;

    public static Wnd_SelectCommon Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_SelectCommon>(); }
    }

    public void Select(List<string> names, Action<List<int>> cb, int min, int max, List<int> selected = null, List<string> icons = null, List<string> tips = null, List<bool> enables = null, string title = null, Action<UI_NormlSelectItem, int> render = null)
    {
        callback = cb;
        Fill(title ?? "请选择", names, min, max, selected);
        for (int i = 0; i < names.Count; i++)
        {
            UI_NormlSelectItem item = Item(i);
            if (icons != null && i < icons.Count)
            {
                item.icon = icons[i];
            }
            if (tips != null && i < tips.Count)
            {
                item.tooltips = tips[i];
            }
            if (enables != null && i < enables.Count)
            {
                item.enabled = enables[i];
            }
            if (render != null)
            {
                render(item, i);
            }
        }
    }

    protected override void OnOK(List<int> selected)
    {
        if (callback != null)
        {
            callback(selected);
        }
    }
}
