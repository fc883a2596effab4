using System.Collections.Generic;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The picking window the Wnd_Select* windows share: a list of rows, of which at least min and at
/// most max are picked (one at most: a click moves the pick), and an OK that passes the picked
/// rows to OnOK. Rows that are not enabled can't be picked. Closing it picks nothing.
/// </summary>
public abstract class Wnd_SelectBase : Window
{
    protected UI_Wnd_Select UIInfo;

    protected readonly List<int> Selected = new List<int>();

    private int min;

    private int max;

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_Select.CreateInstance();
        contentPane = UIInfo;
        modal = true;
        closeButton = UIInfo.m_frame.m_n5;
        UIInfo.m_list.onClickItem.Add(OnClickItem);
        UIInfo.m_ok.onClick.Add(() =>
        {
            if (!UIInfo.m_ok.enabled)
            {
                return;
            }
            Hide();
            OnOK(new List<int>(Selected));
        });
    }

    /// <summary>
    /// Shows the window with one row per name.
    /// </summary>
    protected void Fill(string title, IList<string> names, int min, int max, IEnumerable<int> selected = null)
    {
        ShowOrUpdate();
        Center();
        this.min = min;
        this.max = max;
        UIInfo.m_frame.m_title.text = title;
        UIInfo.m_desc.text = string.Empty;
        UIInfo.m_list.RemoveChildrenToPool();
        for (int i = 0; i < names.Count; i++)
        {
            UI_NormlSelectItem item = (UI_NormlSelectItem)UIInfo.m_list.AddItemFromPool();
            item.title = names[i];
            item.icon = null;
            item.tooltips = null;
            item.enabled = true;
        }
        Selected.Clear();
        if (selected != null)
        {
            Selected.AddRange(selected);
        }
        Refresh();
    }

    protected UI_NormlSelectItem Item(int index)
    {
        return (UI_NormlSelectItem)UIInfo.m_list.GetChildAt(index);
    }

    private void OnClickItem(EventContext context)
    {
        GObject item = (GObject)context.data;
        int index = UIInfo.m_list.GetChildIndex(item);
        if (item.enabled)
        {
            if (Selected.Contains(index))
            {
                Selected.Remove(index);
            }
            else if (max <= 1)
            {
                Selected.Clear();
                Selected.Add(index);
            }
            else if (Selected.Count < max)
            {
                Selected.Add(index);
            }
            OnPick(index);
        }
        Refresh();
    }

    protected void Refresh()
    {
        for (int i = 0; i < UIInfo.m_list.numChildren; i++)
        {
            Item(i).selected = Selected.Contains(i);
        }
        UIInfo.m_ok.enabled = Selected.Count >= min && Selected.Count <= max;
    }

    // A row was clicked (picked or unpicked).
    protected virtual void OnPick(int index)
    {
        UIInfo.m_desc.text = Item(index).tooltips;
    }

    protected abstract void OnOK(List<int> selected);
}
