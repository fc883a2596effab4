using System;
using FairyGUI;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// The dialog every message and confirmation goes through. Each Show makes a new one, so several
/// can be open at once. Mode 0 has no button, 1 an OK, 2 OK and Cancel. OK answers "1", or the
/// typed text when the dialog takes input; Cancel answers "0" (nothing when it takes input).
/// </summary>
public class Wnd_Message : Window
{
    public enum g_emWndMessageMode
    {
        None,
        Tip,
        Input
    }

    private UI_Wnd_Message UIInfo;

    private Action<string> callback;

    private Action<float> sliderCallback;

    private Func<float, string> sliderText;

    private bool input;

    private int maxLength;

    public static Wnd_Message Show(string txt, int type = 1, Action<string> r = null, bool modal = true, string title = null, int input = 0, int len = 0, string tip = "")
    {
        Wnd_Message wnd = Open(type, modal, title, tip);
        wnd.callback = r;
        wnd.input = input > 0;
        wnd.UIInfo.m_form.selectedIndex = wnd.input ? 1 : 0;
        if (wnd.input)
        {
            wnd.UIInfo.m_input.text = txt;
            wnd.SetInputLength(len);
        }
        else
        {
            wnd.UIInfo.m_text.text = txt;
        }
        return wnd;
    }

    public static Wnd_Message Show(string txt, g_emWndMessageMode type, Action<string> r = null, bool modal = true, string title = null, int input = 0, int len = 0, string tip = "")
    {
        return Show(txt, (int)type, r, modal, title, input, len, tip);
    }

    public static Wnd_Message Show(string txt, MessageType type, Action<string> r = null, bool modal = true, string title = null, int input = 0, int len = 0, string tip = "")
    {
        return Show(txt, (int)type, r, modal, title, input, len, tip);
    }

    /// <summary>
    /// A slider from 0 to max; OK answers its value, Cancel answers 0. text makes the line shown
    /// under the slider from its value.
    /// </summary>
    public static Wnd_Message ShowSlider(string title, int type, Action<float> r, bool modal = true, Func<float, string> text = null, int max = 100)
    {
        Wnd_Message wnd = Open(type, modal, title, string.Empty);
        wnd.sliderCallback = r;
        wnd.sliderText = text;
        wnd.UIInfo.m_form.selectedIndex = 2;
        wnd.UIInfo.m_slider.max = max;
        wnd.UIInfo.m_slider.value = 0;
        wnd.UpdateSlider();
        return wnd;
    }

    private static Wnd_Message Open(int type, bool modal, string title, string tip)
    {
        Wnd_Message wnd = new Wnd_Message();
        wnd.ShowOrUpdate();
        wnd.modal = modal;
        wnd.UIInfo.m_mode.selectedIndex = type;
        wnd.UIInfo.m_ok.visible = type >= 1;
        wnd.UIInfo.m_cancel.visible = type >= 2;
        wnd.UpdateShow(null, title, tip);
        return wnd;
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_Message.CreateInstance();
        contentPane = UIInfo;
        UIInfo.m_ok.onClick.Add(OnOK);
        UIInfo.m_cancel.onClick.Add(OnCancel);
        UIInfo.m_slider.onChanged.Add(UpdateSlider);
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
    }

    /// <summary>
    /// Changes the texts of an open dialog; a null text or title keeps the old one.
    /// </summary>
    public void UpdateShow(string txt, string title = null, string tip = null)
    {
        if (txt != null)
        {
            UIInfo.m_text.text = txt;
        }
        if (title != null)
        {
            UIInfo.m_title.text = title;
        }
        UIInfo.m_tip.text = tip;
    }

    // The typed text is cut to len characters (0: no limit).
    public Wnd_Message SetInputLength(int len)
    {
        maxLength = len;
        return this;
    }

    public void Close()
    {
        Dispose();
    }

    private void UpdateSlider()
    {
        float v = (float)UIInfo.m_slider.value;
        UIInfo.m_value.text = sliderText != null ? sliderText(v) : v.ToString("N0");
    }

    private void OnOK()
    {
        float v = (float)UIInfo.m_slider.value;
        string text = UIInfo.m_input.text ?? string.Empty;
        if (maxLength > 0 && text.Length > maxLength)
        {
            text = text.Substring(0, maxLength);
        }
        Close();
        if (sliderCallback != null)
        {
            sliderCallback(v);
        }
        else if (callback != null)
        {
            callback(input ? text : "1");
        }
    }

    private void OnCancel()
    {
        Close();
        if (sliderCallback != null)
        {
            sliderCallback(0f);
        }
        else if (callback != null && !input)
        {
            callback("0");
        }
    }
}
