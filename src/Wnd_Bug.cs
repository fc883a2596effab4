/*
 * A modal bug-report form that uses its state controller to stop repeat submits. OK checks that a
 * title is set, switches to state 1 and hands the fields to GameWatch. FinishSubmitting switches
 * back to state 0, hides the window and shows a thank-you message.
 */
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The bug report form: title, description, contact and whether to send a full screenshot. OK
/// hands them to GameWatch.CreateBugReport and waits (state 1) until FinishSubmitting.
/// </summary>
public class Wnd_Bug : Window
{
    private UI_Wnd_Bug UIInfo;

    public static Wnd_Bug Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_Bug>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_Bug.CreateInstance();
        contentPane = UIInfo;
        modal = true;
        closeButton = UIInfo.m_frame.m_n5;
        UIInfo.m_frame.m_title.text = "提交错误报告";
        UIInfo.m_ok.onClick.Add(() =>
        {
            // Clicks are ignored while a report is being sent.
            if (UIInfo.m_state.selectedIndex == 1)
            {
                return;
            }
            if (string.IsNullOrEmpty(UIInfo.m_title.text))
            {
                Wnd_Message.Show("请输入标题");
                return;
            }
            // The state is set before the call, so if CreateBugReport reaches FinishSubmitting
            // synchronously, the window still ends in state 0.
            UIInfo.m_state.selectedIndex = 1;
            GameWatch.Instance.CreateBugReport(UIInfo.m_title.text, UIInfo.m_desc.text, UIInfo.m_pic.selected, UIInfo.m_contact.text);
        });
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
        // Title and description are cleared only when idle, so reopening during a submit keeps the
        // text being sent; the contact field is never cleared.
        if (UIInfo.m_state.selectedIndex == 0)
        {
            UIInfo.m_title.text = string.Empty;
            UIInfo.m_desc.text = string.Empty;
        }
    }

    public void FinishSubmitting()
    {
        UIInfo.m_state.selectedIndex = 0;
        Hide();
        Wnd_Message.Show("错误报告已提交，感谢您的反馈！");
    }
}
