using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The game's main window: speed buttons, the menu bar, the build button and list, the panel of
/// the selected thing, the prompt line at the top and the tutorial's task panel.
/// </summary>
public class Wnd_GameMain : Window
{
    public UI_Wnd_GameMain UIInfo;

    // The thing or area the info panel shows (null: none).
    public Thing ShowThing { get; private set; }
    private AreaBase showArea;

    // The shown command buttons' table, its sort and whether it is the fight table; the marker of
    // a lit button's target.
    private List<ThingUIActionBntBase> bntTable;
    private g_emSelectThingSort bntSort;
    private bool fightBnts;
    private GameObject bntMarker;

    private int headMsgCount;

    private bool gmKey;

    public static Wnd_GameMain Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_GameMain>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_GameMain.CreateInstance();
        contentPane = UIInfo;
        UIInfo.opaque = false;
        // Pause, then speeds 1, 2 and 3.
        UIInfo.m_gameplay.GetChildAt(0).onClick.Add(() => MainManager.Instance.Pause());
        for (int i = 1; i < 4; i++)
        {
            float speed = i;
            UIInfo.m_gameplay.GetChildAt(i).onClick.Add(() =>
            {
                MainManager.Instance.ChangeSpeed(speed);
                MainManager.Instance.Play(speed);
            });
        }
        UIInfo.m_MainMenu.GetChildAt(0).onClick.Add(() => Wnd_NpcWork.Instance.ShowOrUpdate());
        UIInfo.m_MainMenu.GetChildAt(1).onClick.Add(() => Wnd_Save.Instance.ShowOrUpdate());
        UIInfo.m_MainMenu.GetChildAt(2).onClick.Add(() => Wnd_Setting.Instance.ShowOrUpdate());
        UIInfo.m_MainMenu.GetChildAt(3).onClick.Add(() => Wnd_Bug.Instance.ShowOrUpdate());
        UIInfo.m_MainMenu.GetChildAt(4).onClick.Add(() => Wnd_Message.Show("确定要返回主菜单吗？未保存的进度将会丢失。", 2, rs =>
        {
            if (rs == "1")
            {
                GameWatch.Instance.Back2Menu();
            }
        }));
        UIInfo.m_buildbnt.onClick.Add(() => UIInfo.m_MainList.visible = !UIInfo.m_MainList.visible);
        UILogicMgr.Instance.BindMainList(UIInfo.m_MainList);
        // The command bar: the main list's map commands, each entering its command mode.
        foreach (UIMainMenuListDef_Data d in UILogicMgr.Instance.GetMainMenuList())
        {
            if (d.Mode == g_emUILogicMode.Command)
            {
                GButton cmd = UIInfo.m_cmds.AddItemFromPool().asButton;
                cmd.title = d.Name;
                cmd.onClick.Add(() => UILogicMgr.Instance.EnterMenu(d, null));
            }
        }
        GButton info = UIInfo.m_thinginfo.m_NpcInfoBnts.AddItemFromPool().asButton;
        info.title = "信息";
        info.onClick.Add(() =>
        {
            if (ShowThing is Npc)
            {
                Wnd_NpcInfo.Instance.ShowOrUpdate(ShowThing);
            }
        });
        // A press (a disabled button takes none) is recorded for replays by sort and index.
        UIInfo.m_thinginfo.m_cmdbnts.onClickItem.Add(ctx =>
        {
            GObject b = (GObject)ctx.data;
            if (b.enabled)
            {
                int i = (int)b.data;
                if (ReplayMgr.Instance != null && ReplayMgr.Instance.IsRecording)
                {
                    ReplayMgr.Instance.Record(new ReplayCommandThingBnt(ShowThing, showArea, bntSort, i, fightBnts));
                }
                bntTable[i].Act(ShowThing, showArea);
            }
        });
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        MakeFullScreen();
    }

    protected override void OnUpdate()
    {
        bool key = Input.GetKey(KeyCode.F12);
        if (key && !gmKey && GameMain.Instance != null && GameMain.Instance.DebugMode)
        {
            Wnd_GM.Open();
        }
        gmKey = key;
        Thing t = UILogicMode_Select.Instance != null ? UILogicMode_Select.Instance.CurSelectThing : null;
        if (t != null && !t.IsValid)
        {
            t = null;
        }
        AreaBase a = t == null && UILogicMode_Select.Instance != null ? UILogicMode_Select.Instance.CurSelectArea : null;
        if (a != null && a.m_lisGrids.Count == 0)
        {
            a = null;
        }
        if (t != ShowThing || a != showArea)
        {
            ShowThing = t;
            showArea = a;
            UIInfo.m_thinginfo.visible = t != null || a != null;
            UIInfo.m_thinginfo.m_NpcInfoBnts.visible = t is Npc;
        }
        if (t != null)
        {
            UIInfo.m_thinginfo.m_name.text = t.GetName();
            UIInfo.m_thinginfo.m_desc.text = t.def != null ? t.def.Desc : string.Empty;
        }
        else if (a != null)
        {
            UIInfo.m_thinginfo.m_name.text = a.Name;
            UIInfo.m_thinginfo.m_desc.text = string.Empty;
        }
        UpdateCmdBnts(t, a);
    }

    /// <summary>
    /// The buttons of ThingUICommandDefine for the selection: its kind's table (the fight table
    /// while an Npc fights; a storage area's Area, any other area's OnlyArea, whose plant button
    /// is for a planting area), each shown while IsVaild, pressable while IsEnable, lit while
    /// IsActed, with a marker at the first lit target.
    /// </summary>
    private void UpdateCmdBnts(Thing t, AreaBase a)
    {
        List<ThingUIActionBntBase> table = null;
        Npc npc = t as Npc;
        fightBnts = npc != null && npc.FightBody.IsFighting;
        bntSort = a is AreaStorage ? g_emSelectThingSort.Area : g_emSelectThingSort.OnlyArea;
        if ((a != null || t != null && Enum.TryParse(t.ThingType.ToString(), out bntSort))
            && !(fightBnts ? ThingUICommandDefine.sThingUIFightCommands : ThingUICommandDefine.sThingUICommands).TryGetValue(bntSort, out table))
        {
            table = null;
        }
        List<int> shown = new List<int>();
        for (int i = 0; table != null && i < table.Count; i++)
        {
            ThingUIActionBntBase b = table[i];
            if ((b.IsVaild == null || b.IsVaild(t, a)) && (b.Flag != "PlantArea" || a is AreaPlant))
            {
                shown.Add(i);
            }
        }
        GList list = UIInfo.m_thinginfo.m_cmdbnts;
        bool same = table == bntTable && list.numItems == shown.Count;
        for (int i = 0; same && i < shown.Count; i++)
        {
            same = (int)list.GetChildAt(i).data == shown[i];
        }
        if (!same)
        {
            bntTable = table;
            list.RemoveChildrenToPool();
            foreach (int i in shown)
            {
                GButton bnt = list.AddItemFromPool().asButton;
                bnt.title = table[i].Name;
                bnt.icon = table[i].Icon;
                bnt.tooltips = table[i].Desc;
                bnt.data = i;
            }
        }
        Vector3 target = Vector3.zero;
        for (int i = 0; i < shown.Count; i++)
        {
            ThingUIActionBntBase b = table[shown[i]];
            GButton bnt = list.GetChildAt(i).asButton;
            bnt.enabled = b.IsEnable == null || b.IsEnable(t, a);
            bnt.selected = b.IsActed != null && b.IsActed(t, a);
            if (bnt.selected && target == Vector3.zero && b.GetTargetPos != null)
            {
                target = b.GetTargetPos(t, a);
            }
        }
        if (target != Vector3.zero && bntMarker == null)
        {
            bntMarker = UnityEngine.Object.Instantiate(Resources.Load("SelectObj")) as GameObject;
        }
        if (bntMarker != null)
        {
            bntMarker.transform.position = target;
            bntMarker.SetActive(target != Vector3.zero);
        }
    }

    /// <summary>
    /// The prompt line of a picking mode: Begin shows it, Change replaces its text, End takes it
    /// away once every Begin has ended.
    /// </summary>
    public void BeginHeadMsg(string msg)
    {
        headMsgCount++;
        ChangeHeadMsg(msg);
    }

    public void ChangeHeadMsg(string msg)
    {
        UIInfo.m_headmsg.text = msg;
        UIInfo.m_headmsg.visible = headMsgCount > 0;
    }

    public void EndHeadMsg()
    {
        if (headMsgCount > 0)
        {
            headMsgCount--;
        }
        if (headMsgCount == 0)
        {
            UIInfo.m_headmsg.visible = false;
            UIInfo.m_headmsg.text = string.Empty;
        }
    }

    public void ShowTeachPanel(string txt)
    {
        UIInfo.m_teach.title = txt;
        UIInfo.m_teach.visible = true;
    }

    public void HideTeachPanel()
    {
        UIInfo.m_teach.visible = false;
    }

    /// <summary>
    /// Closes the selected thing's panel and the windows opened from it.
    /// </summary>
    public void CancelSelect()
    {
        ShowThing = null;
        UIInfo.m_thinginfo.visible = false;
        UIInfo.m_MainList.visible = false;
        Wnd_NpcInfo.Instance.Hide();
    }
}
