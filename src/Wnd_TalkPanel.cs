using System.Collections;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// A line of dialogue at the bottom of the screen, with its voice; a click on the panel closes it.
/// </summary>
public class Wnd_TalkPanel : Window
{
    private UI_Wnd_TalkPanel UIInfo;

    public static Wnd_TalkPanel Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_TalkPanel>(); }
    }

    /// <summary>
    /// Shows the line; the coroutine ends when the player has closed it.
    /// </summary>
    public static IEnumerator ShowTalk(string who, string text, string voice = null)
    {
        Wnd_TalkPanel wnd = Instance;
        wnd.ShowOrUpdate();
        wnd.UIInfo.m_name.text = who;
        wnd.UIInfo.m_text.text = text;
        if (!string.IsNullOrEmpty(voice))
        {
            GameWatch.Instance.PlayVoice(voice);
        }
        return WaitHide(wnd);
    }

    // Ends when the window is no longer shown.
    public static IEnumerator WaitHide(Window wnd)
    {
        while (wnd.isShowing)
        {
            yield return null;
        }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_TalkPanel.CreateInstance();
        contentPane = UIInfo;
        modal = true;
        UIInfo.m_n3.onClick.Add(Hide);
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        LeftBottom();
    }
}
