/*
 * A persistent singleton MonoBehaviour that starts the game and then acts as a shared service hub
 * for audio, the progress dialog, window tracking, bug reports and analytics. Awake reads the
 * launch mode from the command line, loads global data, creates audio sources on mixer groups and
 * restores volume and UI scale. It also builds the shared Json settings once per process. Every
 * scene load goes through SceneManager_sceneLoaded, which cleans up in-game state when MainMenu
 * loads and saves settings on each load. Bug reports go from CreateBugReport through a screenshot
 * callback into SubmitBugReport, and two flags keep overlapping requests out.
 */
using DG.Tweening;
using FairyGUI;
using Newtonsoft.Json;

using SevenZip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Unity.Cloud.BugReporting;
using Unity.Cloud.BugReporting.Plugin;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using XiaWorld;
using XiaWorld.JsonConver;
using XiaWorld.UI.InGame;

/// <summary>
/// 游戏入口类
/// </summary>
public class GameWatch : MonoBehaviour
{
    /// <summary>
    /// Launch mode that Awake sets from the first command-line argument. If it stays None, Awake
    /// asks the application to quit.
    /// </summary>
    public enum GMode
    {
        None,
        ST,
        WG
    }

    /// <summary>
    ///加载存档文件路径
    /// </summary>
    public string LoadFile = string.Empty;

    public string ReplayFile = string.Empty;

    public string DriverName = "NormalFate";
    /// <summary>
    /// 主菜单窗口的横幅标题
    /// </summary>
    public string TipTitle = "读取存档";

    /// <summary>
    /// Backing field for Instance. Awake assigns it, so the component that woke most recently
    /// becomes the singleton.
    /// </summary>
    private static GameWatch _Instance;

    public bool NormalBegin;
    public int SizeLevel;
    public g_emGameMode Mode;
    public GameMain GameMain;
    public g_emGameError Error;

    /// <summary>
    /// 存档寻路失败的提示信息
    /// </summary>
    public string FaildMsg;



    private AudioSource BgmAudio;
    private AudioSource VoiceAudio;

    public AudioSource UnderAudio;

    public AudioSource UnderAudio2;

    public AudioSource UIAudio;

    /// <summary>
    /// 音频混响器
    /// </summary>
    public AudioMixer AudioMixer;

    public float LoadVersion;
    public string Seed;

    AssetBundleCreateRequest asset;

    public bool WG_P;

    public GMode gmod;

    /// <summary>
    /// 存档Json序列化配置
    /// </summary>
    public static JsonSerializerSettings JsonSetting;

    public XiaWorld.AchievementMgr Achievement { get; private set; }

    /// <summary>
    /// Windows opened while MainManager is running. They are hidden when the game world is left,
    /// and Back2Menu also disposes them, before the list is cleared.
    /// </summary>
    List<Window> lisGamingWindow = new List<Window>();

    /// <summary>
    /// 当前Bug报告
    /// </summary>
    public BugReport CurrentBugReport { get; private set; }
    /// <summary>
    /// Coroutine that Update resets and restarts every frame to drive the bug reporting client.
    /// </summary>
    UnityBugReportingUpdater unityBugReportingUpdater;

    //异步操作对话框文本
    string m_szCoroutineTip;

    /// <summary>
    /// Assigning a different value drives the progress dialog. Non-empty text opens or refreshes it
    /// through ShowCoroutine with TipTitle. Null or empty text closes it and clears the chosen tip,
    /// so the next dialog draws a new one. Assigning the current value again does nothing.
    /// </summary>
    public string CoroutineTip
    {
        get
        {
            return m_szCoroutineTip;
        }
        set
        {
            if (value != m_szCoroutineTip)
            {
                m_szCoroutineTip = value;
                if (string.IsNullOrEmpty(m_szCoroutineTip))
                {
                    if (MessageWnd != null)
                    {
                        tip = null;
                        MessageWnd.Close();
                        MessageWnd = null;
                    }
                }
                else
                {
                    ShowCoroutine(m_szCoroutineTip, TipTitle);
                }
            }
        }
    }

    //是否正在提交错误报告
    bool isCreatingBugReport;

    /// <summary>
    /// True from the start of SubmitBugReport until the send callback runs. A second submission
    /// made during that time is ignored.
    /// </summary>
    public bool isSubmitting;

    /// <summary>
    /// If no instance exists yet, this creates a GameObject named _GameWatch and adds this
    /// component. The new component's Awake then registers itself and marks the object to survive
    /// scene loads.
    /// </summary>
    public static GameWatch Instance
    {
        get
        {
            if (_Instance == null)
            {
                GameObject go = new GameObject("_GameWatch");
                _Instance = go.AddComponent<GameWatch>();
            }

            return _Instance;
        }
    }

    private void Awake()
    {
        // Assigned first, so any call to Instance during the rest of Awake returns this component
        // instead of creating a second one.
        _Instance = this;

        //设定图形质量
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("UnityGraphicsQuality", 2));

        UpdateFont();

        DontDestroyOnLoad(this.gameObject);
        Application.runInBackground = true;
        Application.targetFrameRate = 60;


        // Guards against a degenerate reported resolution. If either dimension is below 50 pixels,
        // the game falls back to an 800x600 window.
        Resolution r = Screen.currentResolution;
        if (r.height < 50 || r.width < 50)
        {
            Screen.SetResolution(800, 600, false);
        }
        //DLC注册

        string parm = Environment.CommandLine;

        // Only the argument right after the executable is checked, ignoring case. Any value other
        // than -st or -wg leaves gmod at None.
        string[] cm = Environment.GetCommandLineArgs();
        if (cm != null && cm.Length > 1)
        {
            if (cm[1].ToLower() == "-st")
            {
                gmod = GMode.ST;
            }

            if (cm[1].ToLower() == "-wg")
            {
                gmod = GMode.WG;
            }
        }

        if (gmod == GMode.ST)
        {
            if (SteamManager.Initialized)
            {
            }
        }
        else if (gmod == GMode.WG)
        {
            // The callback for the DLC-state-ready event is registered before the async check
            // starts, so OnDlcReadlyEvent receives the result.
            if (RailManager.Initialized)
            {

                //检查是否富一代
                RailManager.Instance.RegisterCallback(rail.RAILEventID.kRailEventAsyncCheckAllDlcsStateReady, OnDlcReadlyEvent);
                var R = rail.rail_api.RailFactory().RailDlcHelper().AsyncCheckAllDlcsStateReady("");
                Debug.Log(R);
            }
        }

        // Application.Quit does not return early from this method, so the rest of Awake still runs
        // after the request.
        if (gmod == GMode.None)
        {
            Application.Quit();
        }

        // Global data must be loaded before the volume and user-key lookups below read from
        // GlobleDataMgr.Instance.
        GlobleDataMgr.LoadData();

        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

        GlobleEvent.Instance.RegisterEvent(g_emGlobleEventType.OpenWnd, OnOpenWindow);

        screensize = new Vector2(Screen.width, Screen.height);

        // The mixer must load here. Each AudioSource below is routed to the first group matching
        // its path, and the volume methods set exposed parameters on this mixer.
        AudioMixer = Resources.Load("NormalMixer") as AudioMixer;

        UnderAudio = gameObject.AddComponent<AudioSource>();
        UnderAudio.outputAudioMixerGroup = AudioMixer.FindMatchingGroups("Music/底噪/底噪")[0];

        UnderAudio2 = gameObject.AddComponent<AudioSource>();
        UnderAudio2.outputAudioMixerGroup = AudioMixer.FindMatchingGroups("Music/底噪/底噪2")[0];

        UIAudio = gameObject.AddComponent<AudioSource>();
        UIAudio.outputAudioMixerGroup = AudioMixer.FindMatchingGroups("UI")[0];

        UnderAudio.loop = true;
        UnderAudio2.loop = true;
        BgmAudio = gameObject.AddComponent<AudioSource>();
        BgmAudio.outputAudioMixerGroup = AudioMixer.FindMatchingGroups("Music/BGM")[0];

        VoiceAudio = gameObject.AddComponent<AudioSource>();
        VoiceAudio.outputAudioMixerGroup = AudioMixer.FindMatchingGroups("Voice/Talk")[0];

        //更改音量
        float f = GlobleDataMgr.Instance.GetFloat("Music", 0.5f);
        // Restores the stored volumes, using 0.5 as the default. ChangeMusicVolume also writes the
        // value back.
        ChangeMusicVolume(f, true);

        float vv = GlobleDataMgr.Instance.GetFloat("Voice", 0.5f);
        ChangeVoiceVolume(vv);

        // UI scale is kept in PlayerPrefs under UIScale2, not in GlobleDataMgr.
        float u = PlayerPrefs.GetFloat("UIScale2", 0.5f);
        ChangeUIScale(u, true);

        unityBugReportingUpdater = new UnityBugReportingUpdater();

        Achievement = new XiaWorld.AchievementMgr();
        Achievement.Init();

        SaveSamething();

        Seed = DateTime.Now.Millisecond.ToString();
        // The settings are static and built only once per process. Each type found in the
        // XiaWorld.JsonConver namespace of this assembly is created through Activator and added to
        // Converters.
        if (JsonSetting == null)
        {
            JsonSetting = new JsonSerializerSettings();
            JsonSetting.NullValueHandling = NullValueHandling.Ignore;
            JsonSetting.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            JsonSetting.DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate;
            List<System.Type> lstTypes = new List<Type>();
            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (Type type in assembly.GetTypes())
            {
                if (type.Namespace == "XiaWorld.JsonConver")
                {
                    JsonSetting.Converters.Add(Activator.CreateInstance(type) as JsonConverter);
                }
            }
        }

        LoadMiniTip();
        ModsMgr.Instance.Init();

        GlobleEvent.Instance.RegisterEvent(g_emGlobleEventType.ModeQuit, OnModeQuit);
    }

    /// <summary>
    /// Sets UIConfig.defaultFont only while it is still empty. A non-empty Settings/font.txt takes
    /// priority. A missing file falls back to the hard-coded font name, and an existing but empty
    /// file leaves the font unset.
    /// </summary>
    void UpdateFont()
    {
        if (!string.IsNullOrEmpty(UIConfig.defaultFont))
        {
            return;
        }

        string path = GFileUtil.LocateFile("Settings/font.txt");
        if (File.Exists(path))
        {
            string dvb = GFileUtil.ReadTXT(path);
            if (!string.IsNullOrEmpty(dvb))
            {
                UIConfig.defaultFont = dvb;
            }
        }
        else
        {
            UIConfig.defaultFont = "Microsoft YaHei";
        }
    }

    /// <summary>
    /// Loaded only once. The text is split on newlines into the pool that ShowCoroutine draws a
    /// random tip from.
    /// </summary>
    void LoadMiniTip()
    {
        if (MiniTips == null)
        {
            string txt = GFileUtil.ReadTXT("Settings/Ui/MiniTip.txt", false);
            MiniTips = txt.Split('\n');
        }
    }

    /// <summary>
    /// Set once the player confirms the exit message. After that, later ModeQuit events return at
    /// once.
    /// </summary>
    bool quit = false;
    /// <summary>
    /// Shows a one-button message. On confirmation it runs an autosave of the Quit type inside
    /// GameWorld, and in any other scene it quits directly.
    /// </summary>
    private void OnModeQuit(object[] objs)
    {
        if (quit)
        {
            return;
        }
        Wnd_Message.Show("抱歉，WeGame异常导致游戏即将退出。", 1, r => {
            KLog.Err("MQuit!");
            quit = true;

            if (SceneManager.GetActiveScene().name == "GameWorld")
            {
                MainManager.Instance.DoAutoSave((int)g_emAutoSaveType.Quit);
            }
            else
            {
                Application.Quit();
            }
            
        },true);
    }

    /// <summary>
    /// Set by OnApplicationQuit after the first quit in HardCore is cancelled, so the next quit
    /// request goes through.
    /// </summary>
    public bool TrueQuit;

    /// <summary>
    /// Callback for the event registered in Awake. It stores in WG_P whether the one DLC id checked
    /// here is installed.
    /// </summary>
    public void OnDlcReadlyEvent(rail.RAILEventID id, rail.EventBase data)
    {
        WG_P = rail.rail_api.RailFactory().RailDlcHelper().IsDlcInstalled(new rail.RailDlcID(2000812));
    }

    /// <summary>
    /// Writes the marker file only if it is missing. The launch mode and the user key are joined by
    /// a space, encrypted, and written as text. Because gmod is already set, the file records the
    /// mode of the run that first created it.
    /// </summary>
    void SaveSamething()
    {
        string fpath = GFileUtil.LocateFile("Amazing Cultivation Simulator_Data/sharedassets.asset");
        if (!File.Exists(fpath))
        {
            StreamWriter sd = new StreamWriter(fpath);
            var s = Assets.USecurity.AES.Encrypt(string.Format("{0} {1}", gmod.ToString(), GlobleDataMgr.Instance.GetUserKey()), "YOUR_AES_KEY");
            sd.Write(s);
            sd.Close();
        }
    }

    //更改音量
    public void ChangeMusicVolume(float f, bool save = true)
    {
        // Maps a 0..1 slider to the exposed MainMusic decibel parameter. Exactly 0 mutes at -80
        // dB, and any other value is interpolated from -20 to 10 dB, so 0.5 gives -5 dB.
        // Mathf.Lerp clamps, so values above 1 stay at 10 dB. Passing save as false lets a caller
        // apply the volume without storing it.
        if (f == 0)
        {
            AudioMixer.SetFloat("MainMusic", -80);
        }
        else
        {
            AudioMixer.SetFloat("MainMusic", Mathf.Lerp(-20, 10, f));
        }

        if (save)
        {
            XiaWorld.GlobleDataMgr.Instance.SetFloat("Music", f);
        }
    }

    //更改音量
    public void ChangeVoiceVolume(float f)
    {
        // Uses the same mapping as ChangeMusicVolume but on MainVoice, and always stores the
        // value.
        if (f == 0)
        {
            AudioMixer.SetFloat("MainVoice", -80);
        }
        else
        {
            AudioMixer.SetFloat("MainVoice", Mathf.Lerp(-20, 10, f));
        }

        XiaWorld.GlobleDataMgr.Instance.SetFloat("Voice", f);
    }

    /// <summary>
    /// 获取存档间隔
    /// </summary>
    /// <returns></returns>
    public float GetAutoSaveTime()
    {
        // HardCore worlds ignore the setting and always return 15. Otherwise this returns the
        // stored AutoSave value, which defaults to 15.
        if (XiaWorld.World.Instance != null && XiaWorld.World.Instance.GameMode == g_emGameMode.HardCore)
        {
            return 15;
        }
        return XiaWorld.GlobleDataMgr.Instance.GetFloat("AutoSave", 15);
    }

    /// <summary>
    /// 修改存档间隔
    /// </summary>
    public void ChangeSaveTime(int v)
    {
        XiaWorld.GlobleDataMgr.Instance.SetFloat("AutoSave", v);
    }

    /// <summary>
    /// Sets the FairyGUI reference resolution from a 0..1 slider, matching screen width. At 0.5 the
    /// reference is 1440x900. At 0 it is about 1728x1260, and at 1 about 1152x540. A larger
    /// reference width gives a smaller scale factor, so higher slider values make the UI larger.
    /// </summary>
    public void ChangeUIScale(float f, bool apply = true)
    {
        if (apply)
        {
            //更改UI缩放
            GRoot.inst.SetContentScaleFactor(Mathf.CeilToInt(1440 *  Mathf.Lerp(1.2f, 0.8f, f)), Mathf.CeilToInt(900 * Mathf.Lerp(1.4f, 0.6f, f)), UIContentScaler.ScreenMatchMode.MatchWidth);
        }
        // Stored even when apply is false, so that Awake can restore it later.
        PlayerPrefs.SetFloat("UIScale2", f);
    }



    bool initui;
    /// <summary>
    /// 初始化游戏UI系统
    /// </summary>
    public void InitUISystem()
    {
        // Safe to call repeatedly. The custom loader is registered and the UI bindings are made
        // only on the first call.
        if (initui)
        {
            return;
        }

        UIObjectFactory.SetLoaderExtension(typeof(GMyLoader));
        InGameBinder.BindAll();

        initui = true;
    }

    /// <summary>
    /// Tracks windows only while a game is running. Menu windows opened outside a game are
    /// therefore never hidden by the MainMenu scene handler or disposed by Back2Menu.
    /// </summary>
    void OnOpenWindow(params object[] objs)
    {
        Window wd = objs[0] as Window;
        if (MainManager.Instance != null && MainManager.Instance.Runing)
        {
            lisGamingWindow.Add(wd);
        }
    }

    /// <summary>
    /// Lets code outside any MonoBehaviour run a coroutine on this object, which survives scene
    /// loads.
    /// </summary>
    public void StartMonoCoroutine(IEnumerator m)
    {
        StartCoroutine(m);
    }

    //异步操作对话框，将一直显示到设置为空
    //重载，字符串
    public void ShowCoroutine(string txt, string title = "")
    {
        // Creates the message window on first use and picks one random mini tip for its whole
        // lifetime. Random.Range excludes the upper bound, so every index is valid. Later calls
        // only update the text and title and keep the same tip until CoroutineTip is cleared.
        if (MessageWnd == null)
        {
            if (MiniTips != null && MiniTips.Length > 0)
            {
                tip = MiniTips[UnityEngine.Random.Range(0, MiniTips.Length)];
            }

            MessageWnd = Wnd_Message.Show(txt, r: null, title: title);
            MessageWnd.UpdateShow(txt, title: title, tip: tip);
        }
        else
        {
            MessageWnd.UpdateShow(txt, title: title, tip: tip);
        }
    }
    /// <summary>
    /// Takes a full Resources path, unlike PlayBGM, PlayUnder and PlayUnder2, which add the
    /// Sound/BGM/ prefix.
    /// </summary>
    public void PlayUIAudio(string name)
    {
        StartCoroutine(_PlayResourceSound(UIAudio, name));
    }

    public void PlayBGM(string name, bool loop = false)
    {
        StartCoroutine(_PlaySound(BgmAudio, "Sound/BGM/" + name, loop));
    }

    /// <summary>
    /// Skipped when the CloseTeachVoice preference is positive. Voice clips switch by pausing,
    /// without a fade.
    /// </summary>
    public void PlayVoice(string name)
    {
        if (PlayerPrefs.GetInt("CloseTeachVoice") <= 0)
        {
            StartCoroutine(_PlaySound(VoiceAudio, name, false, false));
        }
    }

    /// <summary>
    /// Background-noise tracks always loop. An empty name reaches _PlaySound with only the prefix,
    /// so it is not treated as a stop request.
    /// </summary>
    public void PlayUnder(string name)
    {
        StartCoroutine(_PlaySound(UnderAudio, "Sound/BGM/" + name, true));
    }

    public void PlayUnder2(string name)
    {
        StartCoroutine(_PlaySound(UnderAudio2, "Sound/BGM/" + name, true));
    }


    /// <summary>
    /// Takes a sound object from ResourceLoader, plays the clip loaded from path, and gives the
    /// object back after the clip's length in seconds.
    /// </summary>
    public void PlaySound(Vector3 pos, string path)
    {
        GameObject go = ResourceLoader.Inst.NewGameObject("Sound/EmptySound");

        AudioSource aud = go.GetComponent<AudioSource>();
        UnityEngine.Object cs = Resources.Load(path);
        aud.clip = cs as AudioClip;
        aud.Play();

        ResourceLoader.Inst.Recycle(go, aud.clip.length);
    }

    /// <summary>
    /// Loads the clip asynchronously and plays it once loading finishes. Whatever this source was
    /// playing is replaced without a fade.
    /// </summary>
    IEnumerator _PlayResourceSound(AudioSource source, string path)
    {
        ResourceRequest rr = Resources.LoadAsync(path);
        yield return rr;

        source.clip = rr.asset as AudioClip;
        source.Play();
    }

    /// <summary>
    /// An empty name stops and clears the source. Otherwise a playing source is either faded to
    /// silence over 10 seconds while the coroutine waits, or paused. The clip is then loaded and
    /// started. With fade on, it starts at volume 0.2 and rises to 1 over 5 seconds without
    /// waiting.
    /// </summary>
    IEnumerator _PlaySound(AudioSource source, string name, bool loop = false, bool fade = true)
    {
        if (string.IsNullOrEmpty(name))
        {
            source.Stop();
            source.clip = null;
        }
        else if (source != null)
        {
            if (source.isPlaying)
            {
                if (fade)
                {
                    yield return source.DOFade(0, 10).WaitForCompletion();
                }
                else
                {
                    source.Pause();
                }
            }

            string path = name;
            ResourceRequest rr = Resources.LoadAsync<AudioClip>(path);

            yield return rr;

            source.clip = rr.asset as AudioClip;
            source.loop = loop;
            source.Play();

            if (fade)
            {
                source.volume = 0.2f;

                source.DOFade(1, 5);
            }
            else
            {
                source.volume = 1;
            }
        }
    }

    public bool IsPlayingBGM()
    {
        return BgmAudio.isPlaying;
    }


    /// <summary>
    /// Pauses and hides the game first. Window disposal and MainManager.Destroy run inside a try,
    /// so a failure there is only logged and the audio pause and MainMenu load still happen.
    /// </summary>
    public void Back2Menu()
    {
        XiaWorld.MainManager.Instance.Pause(true);
        Wnd_GameMain.Instance.Hide();
        Wnd_Setting.Instance = null;

        try
        {
            foreach (Window a in lisGamingWindow)
            {
                a.Hide();
                a.Dispose();
            }

            lisGamingWindow.Clear();

            MainManager.Instance.Destroy();
        }
        catch (System.Exception ex)
        {
            KLog.Err(ex.ToString());
        }

        UnderAudio.Pause();
        UnderAudio2.Pause();
        VoiceAudio.Pause();
        BgmAudio.Pause();

        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Runs after every scene load. The cleanup block applies only to MainMenu, but the saving and
    /// unloading below apply to every scene.
    /// </summary>
    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        //切换场景
        if (arg0.name == "MainMenu")
        {
            //清空自定义提示文本
            CoroutineTip = null;

            foreach (Window a in lisGamingWindow)
            {
                a.Hide();
            }

            lisGamingWindow.Clear();

            // Destroys only the GameMain component. The field is cleared so that later null checks
            // see it as gone.
            if (GameMain != null)
            {
                Destroy(GameMain);
                //必然销毁时间对象
                GameMain = null;
            }

            if (EffectPool.Instance != null)
            {
                EffectPool.Instance.Clear();//清空特效.
            }

            //设置光标
            Cursor.lockState = CursorLockMode.None;
        }


        // Saves global data and preferences on each scene change, then frees assets that nothing
        // references any more and forces a collection.
        GlobleDataMgr.SaveData();
        PlayerPrefs.Save();

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }


    /// <summary>
    /// 创建错误报告
    /// </summary>
    /// <param name="lx"></param>
    public void CreateBugReport(string t,string desc, bool pic = false, string lx = null)
    {
        // Takes a 100x100 screenshot, or a full-screen one when pic is true, then builds the
        // report. The report is tagged with the platform and version, the GameKey preference and
        // the contact text lx, stored in CurrentBugReport, and handed to SubmitBugReport. The flag
        // blocks overlapping calls until the report callback clears it.
        if(isCreatingBugReport){
            return;
        }
        isCreatingBugReport = true;
        UnityBugReporting.CurrentClient.TakeScreenshot(!pic ? 100 : Screen.width, !pic ? 100 : Screen.height, delegate (BugReportScreenshot s)
        {
            UnityBugReporting.CurrentClient.CreateBugReport(delegate (BugReport br)
            {
                if (string.IsNullOrEmpty(br.ProjectIdentifier))
                {
                    Debug.LogWarning("The bug report's project identifier is not set. Please setup cloud services using the Services tab or manually specify a project identifier when calling UnityBugReporting.Configure().");
                }

                // Fallback values used when DeviceMetadata lacks the entries, which produce the
                // tag Unknown.0.0. Platform X with version 1.2 would produce X.1.2.
                string platform = "Unknown";
                string ver = "0.0";
                foreach (BugReportNamedValue v in br.DeviceMetadata)
                {

                    if (v.Name == "Platform")
                    {
                        platform = v.Value;
                    }
                    if (v.Name == "Version")
                    {
                        ver = v.Value;

                    }
                }

                br.Dimensions.Add(
                new BugReportNamedValue("Platform.Version", string.Format("{0}.{1}", platform, ver)));
                br.Dimensions.Add(
                new BugReportNamedValue("Platform.GameKey", PlayerPrefs.GetString("GameKey")));
                br.Dimensions.Add(
                new BugReportNamedValue("Contacts", lx));
                CurrentBugReport = br;

                isCreatingBugReport = false;

                StartCoroutine(SubmitBugReport(t,desc));
            });
        });
    }

    /// <summary>
    /// Pauses the game, writes a _Bug save, compresses it to a .7z beside it, attaches the bytes,
    /// and deletes both files. Exceptions in that step are caught, so the report is still sent
    /// without the save. The game resumes before sending. The send callback clears the report and
    /// the flag and tells the bug window to finish if it is showing.
    /// </summary>
    public IEnumerator SubmitBugReport(string t,string desc)
    {
        if (!isSubmitting && CurrentBugReport != null)
        {
            XiaWorld.MainManager.Instance.Pause(true);

            isSubmitting = true;

            CurrentBugReport.Summary = t;
            // Waits for the save to finish, so the file exists before it is compressed.
            yield return XiaWorld.MainManager.Instance.Save(false, "_Bug", true, false);

            try
            {
                var FileName = XiaWorld.GlobleDataMgr.Instance.GetSavePath(string.Format("/saves/_Bug.save", XiaWorld.GlobleDataMgr.Instance.VER.x, XiaWorld.GlobleDataMgr.Instance.VER.y, XiaWorld.GlobleDataMgr.Instance.VER.z));
                SevenZipHelper.Zip(FileName, FileName.Replace(".save", ".7z"));
                FileStream fsSource = new FileStream(FileName.Replace(".save", ".7z"),
            FileMode.Open);
                byte[] bytes = new byte[fsSource.Length];
                fsSource.Read(bytes, 0, bytes.Length);
                CurrentBugReport.Attachments.Add(new BugReportAttachment("SaveFile.7z", "SaveFile.7z", "text/plain", bytes));
                fsSource.Close();
                fsSource.Dispose();
                File.Delete(FileName.Replace(".save", ".7z"));
                File.Delete(FileName);
            }
            catch (Exception)
            {
            }

            // A description field is added only when the text is non-empty.
            if(!string.IsNullOrEmpty(desc)){
                BugReportNamedValue description = default(BugReportNamedValue);
                description.Name="Description";
                description.Value = desc;
                CurrentBugReport.Fields.Add(description);
            }
            
            
            XiaWorld.MainManager.Instance.Play(0, true);

            UnityBugReporting.CurrentClient.SendBugReport(CurrentBugReport, delegate (bool success, BugReport br)
            {
                CurrentBugReport = null;
                isSubmitting = false;

                if (Wnd_Bug.Instance != null && Wnd_Bug.Instance.isShowing)
                {
                    Wnd_Bug.Instance.FinishSubmitting();
                }
            });
        }
    }

    /// <summary>
    /// Resetting and restarting the updater each frame keeps the bug reporting client serviced
    /// while this object lives.
    /// </summary>
    private void Update()
    {
        if (unityBugReportingUpdater != null)
        {
            unityBugReportingUpdater.Reset();
            base.StartCoroutine(unityBugReportingUpdater);
        }
    }

    /// <summary>
    /// Configures the bug reporting client only once, when none exists. CreateBugReport and
    /// SubmitBugReport depend on CurrentClient.
    /// </summary>
    private void Start()
    {
        if (UnityBugReporting.CurrentClient == null)
        {
            UnityBugReporting.Configure();
        }
    }

    /// <summary>
    /// When focus returns inside GameWorld, the cursor is confined again unless GameMain.Paint is
    /// set.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (SceneManager.GetActiveScene().name == "GameWorld")
        {
            if (hasFocus)
            {
                if (!GameMain.Paint)
                {
                    Cursor.lockState = CursorLockMode.Confined;
                }
            }
        }
    }

    void GC()
    {
        System.GC.Collect();
    }

    /// <summary>
    /// In HardCore the first quit is cancelled and replaced by an autosave of the Quit type, and
    /// TrueQuit lets the next quit request through. In all other cases only the global data is
    /// saved.
    /// </summary>
    void OnApplicationQuit()
    {
        if (XiaWorld.World.Instance != null &&  XiaWorld.World.Instance.GameMode == g_emGameMode.HardCore && !TrueQuit)
        {
            Application.CancelQuit();
            MainManager.Instance.DoAutoSave((int)g_emAutoSaveType.Quit);
            TrueQuit = true;
        }
        else
        {
            GlobleDataMgr.SaveData();
        }
    }

    /// <summary>
    /// Flushes preferences when this persistent object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        PlayerPrefs.Save();
    }

    //错误报告窗口
    Wnd_Message MessageWnd;

    /// <summary>
    /// Mini tip shown in the current progress dialog. It is set to null when the dialog closes, so
    /// the next dialog draws a new one.
    /// </summary>
    string tip = string.Empty;

    /// <summary>
    /// Screen size recorded once in Awake.
    /// </summary>
    Vector2 screensize;

    public bool NewbeeMode;
    public bool RealMode;

    /// <summary>
    /// 点击Mini提示
    /// </summary>
    string[] MiniTips;


    /// <summary>
    /// Adds a Type entry to the dictionary, modifying the caller's own dictionary if one was
    /// passed, and sends it as the custom analytics event Points. Exceptions from sending are
    /// logged and not rethrown.
    /// </summary>
    public void BuryingPoint(BuryingPointType type, Dictionary<string, object> objs = null)
    {
        //各种信息
        if (objs == null)
        {
            objs = new Dictionary<string, object>();
        }

        objs.Add("Type", type.ToString());

        try
        {
            UnityEngine.Analytics.AnalyticsEvent.Custom("Points", objs);
        }
        catch (Exception ex)
        {
            KLog.Err(ex.ToString());
        }
    }

    //发送带值但无标识的
    public void BuryingPoint(BuryingPointType type, object v)
    {
        //各种信息
        Dictionary<string, object> objs = new Dictionary<string, object>();
        // The value goes under the Value key, and the other overload then adds Type and sends the
        // event.
        objs.Add("Value", v);
        BuryingPoint(type, objs);
    }
}
