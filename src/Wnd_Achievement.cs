using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// The list of achievements; the unlocked ones are shown picked (a click shows a row's count
/// and doesn't change the picks). OK only closes it.
/// </summary>
public class Wnd_Achievement : Wnd_SelectBase
{
    private readonly List<int> unlocked = new List<int>();

    public static void ShowWnd()
    {
        Wnd_Achievement wnd = UILogicMgr.GetWindow<Wnd_Achievement>();
        AchievementMgr mgr = GameWatch.Instance.Achievement;
        List<string> names = new List<string>();
        List<int> unlocked = wnd.unlocked;
        unlocked.Clear();
        foreach (AchievementMgr.AchievementDef def in mgr.Defs)
        {
            if (mgr.IsUnLock(def.ID))
            {
                unlocked.Add(names.Count);
            }
            names.Add(def.Name);
        }
        wnd.Fill("成就", names, 0, names.Count, unlocked);
        for (int i = 0; i < mgr.Defs.Count; i++)
        {
            wnd.Item(i).tooltips = string.Format("{0} {1}", mgr.Defs[i].Kind, mgr.Defs[i].Count);
        }
        wnd.UIInfo.m_desc.text = string.Format("{0}/{1}", unlocked.Count, names.Count);
    }

    protected override void OnPick(int index)
    {
        Selected.Clear();
        Selected.AddRange(unlocked);
        base.OnPick(index);
    }

    protected override void OnOK(List<int> selected)
    {
    }
}
