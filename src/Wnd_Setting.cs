/*
 * A modal settings window that sends every slider or field change straight to GameWatch, and
 * reloads all controls from stored values on every show. Sliders run from 0 to 100 and their
 * values are divided by 100, so stored values are fractions; for example, a stored music value of
 * 0.5 shows as 50.
 */
using FairyGUI;
using UnityEngine;
using XiaWorld;
using XiaWorld.UI.InGame;

/// <summary>
/// Settings: music and voice volume, UI scale (sliders 0..100), the autosave interval, and in a
/// running game the bug report. Changes apply at once.
/// </summary>
public class Wnd_Setting : Window
{
    private static Wnd_Setting s_Instance;

    private UI_Wnd_Setting UIInfo;

    public static Wnd_Setting Instance
    {
        get
        {
            // Not fetched from UILogicMgr but created here on first access; the setter lets other
            // code replace or clear it.
            if (s_Instance == null)
            {
                s_Instance = new Wnd_Setting();
            }
            return s_Instance;
        }
        set { s_Instance = value; }
    }

    protected override void OnInit()
    {
        UIInfo = UI_Wnd_Setting.CreateInstance();
        contentPane = UIInfo;
        modal = true;
        closeButton = UIInfo.m_frame.m_n5;
        UIInfo.m_frame.m_title.text = "设置";
        UIInfo.m_music.onChanged.Add(() => GameWatch.Instance.ChangeMusicVolume((float)UIInfo.m_music.value / 100f));
        UIInfo.m_voice.onChanged.Add(() => GameWatch.Instance.ChangeVoiceVolume((float)UIInfo.m_voice.value / 100f));
        UIInfo.m_scale.onChanged.Add(() => GameWatch.Instance.ChangeUIScale((float)UIInfo.m_scale.value / 100f));
        UIInfo.m_save.onChanged.Add(() => GameWatch.Instance.ChangeSaveTime(int.Parse(UIInfo.m_save.value)));
        UIInfo.m_bug.onClick.Add(() => Wnd_Bug.Instance.ShowOrUpdate());
    }

    protected override void OnShowUpdate(params object[] objs)
    {
        Center();
        UIInfo.m_music.value = GlobleDataMgr.Instance.GetFloat("Music", 0.5f) * 100f;
        UIInfo.m_voice.value = GlobleDataMgr.Instance.GetFloat("Voice", 0.5f) * 100f;
        // UI scale is read from PlayerPrefs under its own key, while music and voice come from
        // GlobleDataMgr; all three default to 0.5, which is slider value 50.
        UIInfo.m_scale.value = PlayerPrefs.GetFloat("UIScale2", 0.5f) * 100f;
        // The autosave time is cast to int before being written as text, so any fraction is
        // dropped, and the change handler parses it back as an integer.
        UIInfo.m_save.value = ((int)GameWatch.Instance.GetAutoSaveTime()).ToString();
        // The bug button is visible only when a MainManager exists.
        UIInfo.m_bug.visible = MainManager.Instance != null;
    }
}
