using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using XiaWorld;
using XiaWorld.UI.InGame;
using Xunit;

// The start and the main menu, the dialog its buttons go through, GameWatch's calls.
public class MainMenuTest
{
    static GameWatch GW
    {
        get { return GameWatch.Instance; }
    }

    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    // The menu's first-open flag as a new process has it.
    static void NewProcess()
    {
        typeof(Wnd_MainMenu).GetField("FristOpen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
    }

    static UI_GameMenu Menu(Action beforeFirstFrame = null)
    {
        NewProcess();
        GameRun.Start("MainMenu", "-st");
        beforeFirstFrame?.Invoke();
        GameRun.Frames(2);
        return (UI_GameMenu)Wnd_MainMenu.Instance.contentPane;
    }

    // Back to the menu scene from the world, as Back2Menu ends.
    static UI_GameMenu BackToMenu()
    {
        SceneManager.LoadScene("MainMenu");
        GameRun.Frames(2);
        return (UI_GameMenu)Wnd_MainMenu.Instance.contentPane;
    }

    // The dialog in front, or null.
    static UI_Wnd_Message Msg() => (UI_Wnd_Message)GameRun.Msg()?.contentPane;

    static void Ok() => GameRun.OK();

    static float Mixer(string name)
    {
        GW.AudioMixer.GetFloat(name, out float v);
        return v;
    }

    [Fact]
    public void StartSetsUpTheGameAndShowsTheMenu()
    {
        UIConfig.defaultFont = null;
        UI_GameMenu ui = Menu(() =>
        {
            GlobleDataMgr.Instance.SetFloat("Music", 0.2f);
            GlobleDataMgr.Instance.SetFloat("Voice", 0f);
            GlobleDataMgr.SaveData();
            GlobleDataMgr.Instance.SetFloat("Music", 0.9f); // not saved: the start reads the file
            PlayerPrefs.SetFloat("UIScale2", 1f);
        });
        Assert.Equal(GameWatch.GMode.ST, GW.gmod);
        Assert.Equal(-14f, Mixer("MainMusic"), 3);
        Assert.Equal(-80f, Mixer("MainVoice"));
        Assert.Equal(1152f, GRoot.inst.width, 1);
        Assert.Equal("底噪2", GW.UnderAudio2.outputAudioMixerGroup.name);
        Assert.NotEmpty(GW.Achievement.Defs);
        Assert.Contains(GameWatch.JsonSetting.Converters, c => c.GetType().Namespace == "XiaWorld.JsonConver");
        Assert.Equal(File.ReadAllText(GFileUtil.LocateFile("Settings/font.txt")), UIConfig.defaultFont);
        Assert.Equal("bgm2", GW.UnderAudio2.clip.name);
        Assert.True(GW.UnderAudio2.isPlaying);
        Assert.True(ui.m_Desc.visible);
        // The hidden platform file is written once, not again on a later start.
        string hidden = Directory.GetDirectories(".", "*_Data").Concat(Directory.GetDirectories(Application.dataPath, "*_Data"))
            .Select(d => Path.Combine(d, "sharedassets.asset")).First(File.Exists);
        Convert.FromBase64String(File.ReadAllText(hidden));
        DateTime written = File.GetLastWriteTimeUtc(hidden);
        Menu();
        Assert.Equal(written, File.GetLastWriteTimeUtc(hidden));
    }

    [Fact]
    public void NewGamePageSetsTheChoicesAndStartsTheWorld()
    {
        UI_GameMenu ui = Menu();
        // The seed is typed into the dialog; an empty entry keeps it.
        string seed = GW.Seed;
        ui.m_n59.onClick.Call();
        Msg().m_input.text = "";
        Ok();
        Assert.Equal(seed, GW.Seed);
        ui.m_n59.onClick.Call();
        Msg().m_input.text = "青云";
        Ok();
        // Build mode with hardcore off.
        ui.m_n15.UserSelect(1);
        ui.m_n44.onClick.Call();
        ui.m_n17.onClick.Call();
        Assert.Equal(g_emGameMode.Build, GW.Mode);
        Assert.Equal("GameWorld", Scene);
        ui = BackToMenu();
        ui.m_n15.UserSelect(2);
        ui.m_n16.UserSelect(2);
        Assert.True(ui.m_n54.visible);
        Assert.StartsWith("大起大落", ui.m_n53.text);
        // Hardcore is enabled by ten clicks on m_n45 with Left Ctrl held; while NewCount < 5
        // it warns first, and Cancel turns it off.
        Assert.False(ui.m_n35.enabled);
        Input.SetKey(KeyCode.LeftControl, true);
        for (int i = 0; i < 10; i++)
        {
            ui.m_n45.onClick.Call();
        }
        ui.m_n35.onClick.Call();
        Msg().m_cancel.onClick.Call();
        Assert.False(ui.m_n35.selected);
        ui.m_n35.onClick.Call();
        Ok();
        Assert.True(ui.m_n35.selected);
        // Driver 0 clears hardcore and refuses it.
        ui.m_n16.UserSelect(0);
        Assert.False(ui.m_n35.selected);
        ui.m_n35.onClick.Call();
        Assert.False(ui.m_n35.selected);
        Assert.Contains("不能开启", Msg().m_text.text);
        Ok();
        ui.m_n16.UserSelect(2);
        ui.m_n35.onClick.Call();
        Ok();
        ui.m_n44.onClick.Call();
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        ui.m_n17.onClick.Call();
        Console.SetOut(stdout);
        // Hardcore wins over build.
        Assert.Equal(g_emGameMode.HardCore, GW.Mode);
        Assert.True(GW.RealMode);
        Assert.Equal(2, GW.SizeLevel);
        Assert.Equal("HardFate", GW.DriverName);
        Assert.Equal("青云", GW.Seed);
        Assert.Contains("Analytics event Points: RealMode=True, SizeLevel=2, DriverName=HardFate, Mode=HardCore, Type=NewSave", log.ToString());
        Assert.Equal("GameWorld", Scene);
    }

    [Fact]
    public void ClassicAndNewbeeOpenAfterTheTutorialIsBegun()
    {
        UI_GameMenu ui = Menu();
        Assert.True(ui.m_n6.grayed && ui.m_n64.grayed);
        ui.m_n6.onClick.Call();
        Assert.Contains("经典模式需要", Msg().m_text.text);
        Ok();
        ui.m_n64.onClick.Call();
        Assert.Contains("新人模式需要", Msg().m_text.text);
        Ok();
        ui.m_n32.onClick.Call();
        Assert.Equal(".Teach.", GW.LoadFile);
        Assert.Equal("GameWorld", Scene);
        GlobleDataMgr.LoadData();
        Assert.Equal(1, GlobleDataMgr.Instance.GetInt("Teach"));
        // Unlocked now; classic before any new game advises newbee first.
        ui = BackToMenu();
        Assert.False(ui.m_n6.grayed || ui.m_n64.grayed);
        ui.m_n6.onClick.Call();
        Assert.Equal(0, ui.GetControllerAt(0).selectedIndex);
        Assert.Contains("新人模式", Msg().m_text.text);
        Ok();
        Assert.Equal(1, ui.GetControllerAt(0).selectedIndex);
        Assert.Matches("^[零壹贰叁肆伍陆柒捌玖]+$", GW.Seed);
        GlobleDataMgr.Instance.NewCount = 1;
        ui.GetControllerAt(0).selectedIndex = 0;
        ui.m_n6.onClick.Call();
        Assert.Null(Msg());
        Assert.Equal(1, ui.GetControllerAt(0).selectedIndex);
        ui.m_n64.onClick.Call();
        Assert.True(GW.NewbeeMode);
        Assert.Equal("49589", GW.Seed);
        Assert.Equal("EasyFate", GW.DriverName);
        Assert.Equal(0, GW.SizeLevel);
        Assert.Equal("GameWorld", Scene);
    }

    [Fact]
    public void SavesAreListedLoadedAndDeleted()
    {
        UI_GameMenu ui = Menu(() =>
        {
            // Saves written by the game's SaveMgr an hour apart; "old" by a version (0.5) below
            // RemoteSettings' SaveV.
            string[] names = { "old", "hard", "build" };
            g_emGameMode[] modes = { g_emGameMode.Normal, g_emGameMode.HardCore, g_emGameMode.Build };
            for (int i = 0; i < 3; i++)
            {
                new SaveMgr().Save("{}", names[i], 0, modes[i], false);
                string file = GFileUtil.LocateFile("saves/" + names[i] + ".save");
                if (i == 0)
                {
                    File.WriteAllText(file, File.ReadAllText(file).Replace("\"V\":1.0", "\"V\":0.5"));
                }
                File.SetLastWriteTime(file, DateTime.Now.AddHours(i - 3));
            }
        });
        ui.m_n8.onClick.Call();
        Assert.Equal("build[color=#9e6404][建造][/color]", ui.m_n22.GetChildAt(0).text);
        Assert.Equal("hard[color=#9e6404][真仙][/color]", ui.m_n22.GetChildAt(1).text);
        Assert.Equal("old[color=#ff0000](0.5)[/color]", ui.m_n22.GetChildAt(2).text);
        ((UI_LoadLable)ui.m_n22.GetChildAt(1)).m_n113.onClick.Call();
        Ok();
        Assert.False(File.Exists(GFileUtil.LocateFile("saves/hard.save")));
        Assert.Equal(2, ui.m_n22.numItems);
        // An old save asks first.
        ui.m_n22.GetChildAt(1).onClick.Call();
        ui.m_n24.onClick.Call();
        Msg().m_cancel.onClick.Call();
        Assert.Equal(string.Empty, GW.LoadFile);
        ui.m_n24.onClick.Call();
        Ok();
        Assert.Equal("old", GW.LoadFile);
        Assert.Equal(0.5f, GW.LoadVersion);
        Assert.Equal(g_emGameMode.Normal, GW.Mode);
        Assert.Equal("GameWorld", Scene);
        ui = BackToMenu();
        ui.m_n8.onClick.Call();
        ui.m_n22.GetChildAt(0).onClick.Call();
        ui.m_n24.onClick.Call();
        Assert.Equal("build", GW.LoadFile);
        Assert.Equal(1f, GW.LoadVersion);
        Assert.Equal(g_emGameMode.Build, GW.Mode);
        Assert.Equal("GameWorld", Scene);
    }

    [Fact]
    public void UpdateNotesOpenOncePerVersion()
    {
        UI_GameMenu ui = Menu();
        GameRun.Frames(2);
        string notes = File.ReadAllText(Path.Combine(Application.dataPath, "stubs/web/updatehost.example/web/update.txt"));
        Assert.Equal(notes, ui.m_n28.text);
        Assert.Equal(1, ui.m_Update.selectedIndex);
        Assert.True(ui.m_new.visible);
        Assert.Equal(1f, GlobleDataMgr.Instance.GetFloat("CurV"));
        ui.m_n26.onClick.Call();
        Assert.Equal(0, ui.m_Update.selectedIndex);
        // The next menu of the run gets the notes, but the version is no longer new; the old menu
        // gets nothing more.
        UI_GameMenu old = ui;
        old.m_n28.text = "";
        Wnd_MainMenu.Show();
        ui = (UI_GameMenu)Wnd_MainMenu.Instance.contentPane;
        GameRun.Frames(2);
        Assert.Equal("", old.m_n28.text);
        Assert.Equal(notes, ui.m_n28.text);
        Assert.Equal(0, ui.m_Update.selectedIndex);
        Assert.False(ui.m_new.visible);
        Assert.True(ui.m_n26.enabled);
    }

    [Fact]
    public void SettingsAchievementsModsAndQuit()
    {
        Directory.CreateDirectory("Mods/ExampleMod");
        try
        {
            UI_GameMenu ui = Menu();
            ui.m_n12.onClick.Call();
            Assert.True(Wnd_Setting.Instance.isShowing);
            GW.Achievement.UnLockAchievement(GW.Achievement.Defs[0].ID);
            ui.m_n36.onClick.Call();
            Wnd_Achievement ach = UILogicMgr.GetWindow<Wnd_Achievement>();
            Assert.True(ach.isShowing);
            Assert.Equal("1/" + GW.Achievement.Defs.Count, ((UI_Wnd_Select)ach.contentPane).m_desc.text);
            // Mods: transition t2 plays, then the intro hides and the mods found at start show.
            ui.m_n38.onClick.Call();
            Assert.Null(Msg());
            GameRun.Frames(40);
            Assert.False(ui.m_Desc.visible);
            Assert.Contains("ExampleMod", Msg().m_text.text);
            // Quit saves the global data, then quits after the frame.
            GlobleDataMgr.Instance.SetFloat("Music", 0.3f);
            ui.m_n10.onClick.Call();
            GlobleDataMgr.LoadData();
            Assert.Equal(0.3f, GlobleDataMgr.Instance.GetFloat("Music"));
            GameRun.Frames(1);
            Assert.True(EngineLoop.QuitRequested);
        }
        finally
        {
            Directory.Delete("Mods", true);
        }
    }

    [Fact]
    public void ActivationKeyIsRefusedAndTheGameQuits()
    {
        // Begins behind the platform switch: a run in the no-platform mode opens its first menu.
        Menu();
        GW.gmod = GameWatch.GMode.None;
        // A stored key is checked against the key host at once; the host refuses it: deleted.
        PlayerPrefs.SetString("GameKey", "AAAA-BBBB");
        NewProcess();
        Wnd_MainMenu.Show();
        Assert.Equal("验证激活码中……", Msg().m_text.text);
        Assert.False(Msg().m_ok.visible);
        GameRun.Frames(2);
        Assert.Equal("激活码错误或者网络异常", Msg().m_text.text);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("GameKey"));
        // With none stored a key is asked for, in front of the menu; an empty one is refused.
        Wnd_Message refused = GameRun.Msg();
        NewProcess();
        Wnd_MainMenu.Show();
        Assert.Equal("请输入激活码", Msg().m_title.text);
        Assert.Same(GameRun.Msg(), GRoot.inst.GetChildAt(GRoot.inst.numChildren - 1));
        Ok();
        GameRun.Frames(2);
        Assert.NotSame(refused, GameRun.Msg());
        Assert.Equal("激活码错误或者网络异常", Msg().m_text.text);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("GameKey"));
        // The typed one is refused too, and OK quits.
        NewProcess();
        Wnd_MainMenu.Show();
        Msg().m_input.text = "CCCC-DDDD";
        Ok();
        GameRun.Frames(2);
        Assert.Equal("激活码错误或者网络异常", Msg().m_text.text);
        Assert.False(Msg().m_cancel.visible);
        Assert.Equal(string.Empty, PlayerPrefs.GetString("GameKey"));
        Ok();
        Assert.False(EngineLoop.QuitRequested);
        GameRun.Frames(1);
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void MessageDialogAnswersInputAndSlider()
    {
        Menu();
        string answer = null;
        Wnd_Message.Show("问", 2, r => answer = r);
        Msg().m_cancel.onClick.Call();
        Assert.Equal("0", answer);
        // Input: OK answers the text cut to its length; Cancel answers nothing.
        Wnd_Message.Show("", Wnd_Message.g_emWndMessageMode.Input, r => answer = r, true, "题", 1).SetInputLength(4);
        Msg().m_input.text = "123456";
        Ok();
        Assert.Equal("1234", answer);
        Wnd_Message.Show("", 2, r => answer = r, true, null, 1);
        Msg().m_cancel.onClick.Call();
        Assert.Equal("1234", answer);
        // The slider form answers its value, or 0 on Cancel.
        float value = -1f;
        Wnd_Message.ShowSlider("数量", 2, v => value = v, true, v => v + "个", 10);
        Msg().m_slider.value = 7;
        Msg().m_slider.onChanged.Call();
        Assert.Equal("7个", Msg().m_value.text);
        Ok();
        Assert.Equal(7f, value);
        Wnd_Message.ShowSlider("数量", 2, v => value = v);
        Msg().m_cancel.onClick.Call();
        Assert.Equal(0f, value);
        Assert.Null(Msg());
    }

    static AudioSource Source(string field)
    {
        return (AudioSource)typeof(GameWatch).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GW);
    }

    [Fact]
    public void GameWatchPlaysSoundsAndKeepsSettings()
    {
        GameRun.NewGame();
        Assert.Equal("UnderWind", GW.UnderAudio.clip.name);
        AudioSource bgm = Source("BgmAudio");
        Assert.Equal("bgm_open", bgm.clip.name);
        // A playing track fades out over 10 s, then the new one fades in from 0.2.
        GW.PlayBGM("BgmF", true);
        GameRun.Frames(60);
        Assert.InRange(bgm.volume, 0.01f, 0.99f);
        GameRun.Until(() => bgm.clip.name == "BgmF", 2000);
        Assert.InRange(bgm.volume, 0.2f, 0.3f);
        GameRun.Until(() => bgm.volume == 1f, 2000);
        AudioSource voice = Source("VoiceAudio");
        GW.PlayVoice("Sound/Help/1");
        GW.PlayUIAudio("Sound/Help/2");
        GameRun.Frames(2);
        Assert.Equal("1", voice.clip.name);
        Assert.Equal("2", GW.UIAudio.clip.name);
        // An empty name silences the voice; with teaching voices turned off none plays.
        GW.PlayVoice("");
        GameRun.Frames(1);
        Assert.Null(voice.clip);
        PlayerPrefs.SetInt("CloseTeachVoice", 1);
        GW.PlayVoice("Sound/Help/3");
        GameRun.Frames(2);
        Assert.Null(voice.clip);
        // A sound at a place plays on a pooled object, back in the pool after the clip.
        GW.PlaySound(Vector3.zero, "Sound/Help/4");
        GameObject go = GameObject.Find("Sound/EmptySound|");
        Assert.Equal("4", go.GetComponent<AudioSource>().clip.name);
        GameRun.Until(() => !go.activeInHierarchy, 2000);
        // Volumes: 0 is -80 dB, else -20..10 dB; music may skip saving.
        GW.ChangeMusicVolume(0f);
        Assert.Equal(-80f, Mixer("MainMusic"));
        GW.ChangeMusicVolume(0.5f, false);
        Assert.Equal(-5f, Mixer("MainMusic"));
        Assert.Equal(0f, GlobleDataMgr.Instance.GetFloat("Music"));
        GW.ChangeVoiceVolume(1f);
        Assert.Equal(10f, Mixer("MainVoice"));
        Assert.Equal(1f, GlobleDataMgr.Instance.GetFloat("Voice"));
        GW.ChangeUIScale(0.5f);
        Assert.Equal(1440f, GRoot.inst.width, 1);
        GW.ChangeUIScale(1f, false);
        Assert.Equal(1440f, GRoot.inst.width, 1);
        Assert.Equal(1f, PlayerPrefs.GetFloat("UIScale2"));
        GW.ChangeSaveTime(30);
        Assert.Equal(30f, GW.GetAutoSaveTime());
        World.Instance.GameMode = g_emGameMode.HardCore;
        Assert.Equal(15f, GW.GetAutoSaveTime());
        World.Instance.GameMode = g_emGameMode.Normal;
        // The progress dialog: one window with a random tip, never an empty one, until the text is emptied.
        for (int i = 0; i < 50; i++)
        {
            GW.CoroutineTip = "甲";
            Assert.NotEqual("", Msg().m_tip.text);
            GW.CoroutineTip = null;
        }
        GW.CoroutineTip = "甲";
        UI_Wnd_Message msg = Msg();
        Wnd_Message wnd = (Wnd_Message)msg.parent;
        Assert.Equal(GW.TipTitle, msg.m_title.text);
        string tip = msg.m_tip.text;
        Assert.Contains(tip, File.ReadAllText(GFileUtil.LocateFile("Settings/Ui/MiniTip.txt")).Split('\n'));
        GW.CoroutineTip = "乙";
        Assert.Same(msg, Msg());
        Assert.Equal("乙", msg.m_text.text);
        Assert.Equal(tip, msg.m_tip.text);
        GW.CoroutineTip = null;
        Assert.False(wnd.isShowing);
    }
}
