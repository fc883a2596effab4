/*
 * Shows a modal picture window that fills the screen each time it is shown and closes on any click
 * on its content.
 */
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

public class Wnd_PicMsg : Window
{
    private UI_WindowShowPic UIInfo;


    public static Wnd_PicMsg Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_PicMsg>(); }
    }

    protected override void OnInit()
    {
        UIInfo = UI_WindowShowPic.CreateInstance();
        contentPane = UIInfo;
        UIInfo.opaque = false;
        modal = true;
        UIInfo.onClick.Add(delegate ()
        {
            Hide();
        });

    }

    protected override void OnShowUpdate(params object[] objs)
    {
        MakeFullScreen();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnHide()
    {
    }
}
