using System.Collections;
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The full-screen story card. It hides itself once `wait` seconds of real time have passed; a
/// wait of 0 keeps it up until a caller sets one.
/// </summary>
public class Wnd_GameStartDesc : Window
{
    public float wait;

    private UI_Wnd_GameStartDesc UIInfo;

    public static Wnd_GameStartDesc Instance
    {
        get { return UILogicMgr.GetWindow<Wnd_GameStartDesc>(); }
    }

    /// <summary>
    /// Shows the text for s seconds; the coroutine ends when the card is gone.
    /// </summary>
    public static IEnumerator ShowWait(string txt, float s)
    {
        Wnd_GameStartDesc wnd = Instance;
        wnd.Show(txt, s);
        while (wnd.isShowing)
        {
            yield return null;
        }
    }

    public void Show(string txt, float wait)
    {
        ShowOrUpdate();
        UIInfo.m_text.text = txt;
        this.wait = wait;
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_GameStartDesc.CreateInstance();
        contentPane = UIInfo;
        modal = true;
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        MakeFullScreen();
    }

    protected override void OnUpdate()
    {
        if (wait > 0f)
        {
            wait -= Time.unscaledDeltaTime;
            if (wait <= 0f)
            {
                wait = 0f;
                Hide();
            }
        }
    }
}
