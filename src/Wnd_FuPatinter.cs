using System;
using System.Collections.Generic;
using UnityEngine;
using XiaWorld;

/// <summary>
/// The charm painter: the player picks a spell to trace (or free painting, a spell without a
/// template), then how well the trace was done (0..100 %). The callback gets the spell's name
/// (empty for free painting), the trace's quality 0..1, the spell's template and whether it was
/// free painting; closing it gives an empty name and 0.
/// </summary>
public class Wnd_FuPatinter : Wnd_SelectBase
{
    private Action<string, float, Texture2D, bool> callback;

    private readonly List<string> spells = new List<string>();

    public static Wnd_FuPatinter Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_FuPatinter>(); }
    }

    public static void Show(Action<string, float, Texture2D, bool> cb, Npc npc)
    {
        Wnd_FuPatinter wnd = Instance;
        wnd.callback = cb;
        wnd.spells.Clear();
        wnd.spells.Add(null);
        List<string> names = new List<string> { "随意绘制" };
        foreach (string s in PracticeMgr.Instance.GetAllSpellName())
        {
            SpellDef def = PracticeMgr.Instance.GetSpellDef(s);
            if (def.UnLock > 0 && !string.IsNullOrEmpty(def.Template))
            {
                wnd.spells.Add(s);
                names.Add(def.DisplayName);
            }
        }
        wnd.Fill(npc.GetName() + "绘制符咒", names, 1, 1);
    }

    protected override void OnOK(List<int> selected)
    {
        string name = spells[selected[0]];
        SpellDef def = PracticeMgr.Instance.GetSpellDef(name);
        Action<string, float, Texture2D, bool> cb = callback;
        Wnd_Message.ShowSlider("绘制符咒", 2, v => cb(v > 0f ? name : null, v / 100f, def != null ? def.Simple : null, name == null), true, v => string.Format("完成度:{0:N0}%", v), 100);
    }
}
