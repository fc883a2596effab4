/*
 * A modal name-and-sex prompt. Show stores the callback and opens the window. OK trims both name
 * fields and rejects either one if empty, showing a message; otherwise it hides the window and
 * calls back with the two names, their concatenation and the chosen sex.
 */
using System;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// Asks for a person's family name, given name and sex; OK passes them (and the full name) on.
/// </summary>
public class Wnd_InputNpc : Window
{
    private UI_Wnd_InputNpc UIInfo;

    private Action<string, string, string, g_emNpcSex> callback;

    public static Wnd_InputNpc Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_InputNpc>(); }
    }

    public void Show(Action<string, string, string, g_emNpcSex> cb)
    {
        callback = cb;
        ShowOrUpdate();
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_InputNpc.CreateInstance();
        contentPane = UIInfo;
        modal = true;
        closeButton = UIInfo.m_frame.m_n5;
        UIInfo.m_ok.onClick.Add(() =>
        {
            // Null text counts as empty, so a name that is only whitespace is rejected after
            // trimming.
            string first = (UIInfo.m_first.text ?? string.Empty).Trim();
            string last = (UIInfo.m_last.text ?? string.Empty).Trim();
            if (first.Length == 0 || last.Length == 0)
            {
                Wnd_Message.Show("请输入姓名");
                return;
            }
            // The window is hidden before the callback runs, so the callback can reopen it with a
            // new callback.
            Hide();
            // The full name joins family and given name with no separator; for example, "Li" and
            // "Ming" give "LiMing". Sex index 1 means female and any other index means male.
            callback(first, last, first + last, UIInfo.m_sex.selectedIndex == 1 ? g_emNpcSex.Female : g_emNpcSex.Male);
        });
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
    }
}
