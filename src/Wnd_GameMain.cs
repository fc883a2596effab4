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

    // The thing the info panel shows (null: none).
    public Thing ShowThing { get; private set; }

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
        GButton info = UIInfo.m_thinginfo.m_NpcInfoBnts.AddItemFromPool().asButton;
        info.title = "信息";
        info.onClick.Add(() =>
        {
            if (ShowThing is Npc)
            {
                Wnd_NpcInfo.Instance.ShowOrUpdate(ShowThing);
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
        if (t != ShowThing)
        {
            ShowThing = t;
            UIInfo.m_thinginfo.visible = t != null;
            UIInfo.m_thinginfo.m_NpcInfoBnts.visible = t is Npc;
        }
        if (t != null)
        {
            UIInfo.m_thinginfo.m_name.text = t.GetName();
            UIInfo.m_thinginfo.m_desc.text = t.def != null ? t.def.Desc : string.Empty;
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
