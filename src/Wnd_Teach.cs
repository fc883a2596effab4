using System.Collections;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// A help page of the tutorial: page 0 shows the given text and picture, pages 1 and 2 are the
/// fixed help pages. Its button closes it.
/// </summary>
public class Wnd_Teach : Window
{
    private UI_Wnd_Teach UIInfo;

    public static Wnd_Teach Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_Teach>(); }
    }

    /// <summary>
    /// Shows the page; the coroutine ends when the player has closed it.
    /// </summary>
    public static IEnumerator ShowTeach(int page, string text, string img, string voice = null)
    {
        Wnd_Teach wnd = Instance;
        wnd.ShowOrUpdate();
        wnd.UIInfo.m_page.selectedIndex = page;
        wnd.UIInfo.m_text.text = text;
        wnd.UIInfo.m_pic.url = img;
        if (!string.IsNullOrEmpty(voice))
        {
            GameWatch.Instance.PlayVoice(voice);
        }
        return Wnd_TalkPanel.WaitHide(wnd);
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_Teach.CreateInstance();
        contentPane = UIInfo;
        modal = true;
        UIInfo.m_ok.onClick.Add(Hide);
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
    }
}
