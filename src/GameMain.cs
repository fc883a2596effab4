/*
 * Boots a game scene. Start sets up logging, the UI system and the seed, then starts the Begin
 * coroutine. Begin loads config, chooses between a replay, a save and a new world, starts
 * recording when not replaying, and finally hands control to MainManager.Run. GameStart applies
 * the debug flags, which a normal start overwrites with fixed presets per game mode, then either
 * loads a save or builds a new map. After that, FixedUpdate steps the simulation on a fixed 1/30 s
 * tick and Update renders each frame, both only while MainManager is set; OnDestroy tears the
 * managers down and clears MainManager and Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XiaWorld;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


/// <summary>
/// GameMain
/// 游戏的启动脚本
/// 构造游戏运行的管理环境,加载场景,设置特殊参数
/// </summary>
public class GameMain : MonoBehaviour
{

    public KLogLevel ConsoleLevel;
    [Header("LOG")]
    public bool LogEnable = true;
    public KLogLevel FileLevel = KLogLevel.Error;
    [Header("调试")]
    public string ReplayFile;
    /// <summary>
    /// -1 means Start derives the seed from GameWatch's seed string; any other value is used as
    /// given.
    /// </summary>
    public int Seed = -1;
    /// <summary>
    /// Used only by a test start; a normal start replaces it with an entry of Sizes, along with
    /// switches such as QuickBuild or NoFog.
    /// </summary>
    public int MapSize = 256;
    public bool TestMap;
    public bool NoEvent;
    public bool AllGod;
    public bool QuickBuild;
    public bool QuickWork;
    public bool NoDayNight;
    public bool ShowDebug;
    public bool NoFog;
    public bool NoNeed;
    public bool ShowAllBuff;
    public bool NoMonster;
    public bool NoCreateNpc;
    public int BeginNpcCount = 3;
    public bool TestItem;
    public float T;
    public bool BeginItem;
    public bool LoadGame;
    public bool CloseAutoSave;
    public bool TeachMode;
    public bool GodFabao;
    public bool NoTilemap;
    public bool NoBurning;
    public bool Paint;
    public bool DebugMode;
    public string EventDriver = "NormalFate";
    /// <summary>
    /// Created in Start, initialized in Begin, and cleared in OnDestroy; FixedUpdate and Update
    /// skip it while it is null.
    /// </summary>
    XiaWorld.MainManager MainManager;

    public static GameMain Instance { get; private set; }
    public GameWatch.GMode TestGmod;
    /// <summary>
    /// Becomes true at the very start of OnDestroy, so code running during teardown can tell.
    /// </summary>
    public bool Destorying { get; private set; }
    void Start()
    {
        Destorying = false;
        // Sets the physics step to 1/30 s; FixedUpdate, and with it MainManager.Step, runs at that
        // rate and receives this value as Time.deltaTime.
        Time.fixedDeltaTime = 0.033333335f;

        if (LogEnable) {
            // The logger is started before anything below can log.
            KLog.SimpleInit("XiaWorld", "logs", true, ConsoleLevel, true, FileLevel, true);
        }
        //初始化真随机种子
        Instance = this;
        GameWatch.Instance.GameMain = this;
        GameWatch.Instance.InitUISystem();
        if (Seed == -1) {
            if (GameWatch.Instance.NewbeeMode) {
                // In NewbeeMode the seed string must be a plain integer, because int.Parse throws
                // otherwise.
                Seed = int.Parse(GameWatch.Instance.Seed);
            } else {
                // Reads the first eight characters of the MD5 hash string as a 32-bit hexadecimal
                // number; values above 7fffffff wrap to negative, so "0000002a" gives 42 and
                // "ffffffff" gives -1.
                Seed = Convert.ToInt32(Assets.USecurity.Md5.ComputeHash(GameWatch.Instance.Seed).Substring(0, 8), 16);
            }
        }


        // Only constructed here; Begin must finish MainManager.Init before the world, save or
        // replay code uses it.
        MainManager = new MainManager();
        StartCoroutine(Begin());
    }

    /// <summary>
    /// Sampled every frame in Update and read back through GetFPS.
    /// </summary>
    KPerformanceMessage PM = new KPerformanceMessage();
    public float GetFPS() {
        return PM.GetFPS();
    }

    IEnumerator Begin()
    {
        GameWatch.Instance.CoroutineTip = "读取配置";
        // Configuration must be loaded before any replay, save or world code below runs.
        yield return MainManager.Init();


        //生成地图需要的随机种子
        //随机种子是根据你用的字符串产生的。
        if (string.IsNullOrEmpty(ReplayFile)) {
            // A replay file set in the inspector wins; otherwise GameWatch's file is used.
            ReplayFile = GameWatch.Instance.ReplayFile;
        }
        if (!string.IsNullOrEmpty(ReplayFile)) {
            if (ReplayMgr.Instance.StartPlay(ReplayFile)) {
                // Playback reuses the seed stored in the replay header so random world generation
                // repeats the recorded game, and a save named in the header replaces GameWatch's
                // load file.
                World.SetRandomSeed((int)ReplayMgr.Instance.Head.GetParam(ReplayMgr.emHeadData.Seed));
                if (!string.IsNullOrEmpty(ReplayMgr.Instance.Head.LoadFile)) {
                    GameWatch.Instance.LoadFile = ReplayMgr.Instance.Head.LoadFile;
                }
            }
            else {
                KLog.Err("Replay Failed:" + ReplayFile);
                // If the replay cannot start, the world falls back to the normal seed.
                World.SetRandomSeed(Seed);
            }
        } else {
            World.SetRandomSeed(Seed);
        }

        //要加载地图
        if (LoadGame && !GameWatch.Instance.NormalBegin) {
            // Debug shortcut: LoadGame in a non-normal start always loads the fixed "TestSaveLoad"
            // save.
            GameWatch.Instance.LoadFile = "TestSaveLoad";
        }

        if (!string.IsNullOrEmpty(GameWatch.Instance.LoadFile) && GameWatch.Instance.LoadFile == ".Teach.") {
            // Set here for the tutorial file; GameStart sets it again for that file after its
            // presets, and both uses of TeachMode later in Begin read the value GameStart leaves.
            TeachMode = true;
        }

        // test is true only when the start is not a normal one, so inspector flags survive only
        // for debug starts.
        yield return GameStart(!GameWatch.Instance.NormalBegin);
        // A game made or loaded here, and not played back, records the player's commands.
        if (!ReplayMgr.Instance.IsPlaying) {
            ReplayMgr.Instance.StartRecord("/saves/Replay.rep");
        }

        // Waits one physics step before finishing the fog texture for a loaded game.
        yield return new WaitForFixedUpdate();
        if (!string.IsNullOrEmpty(GameWatch.Instance.LoadFile)) {
            GameWatch.Instance.CoroutineTip = "最后的准备.";
            MapRender.Instance.Fog.MakeTex();
        }
        // The fog runs for loaded and new games alike.
        MapRender.Instance.Fog.Run = true;


        GameWatch.Instance.PlayUnder("UnderWind");
        if (TeachMode) yield return new WaitForSeconds(1f);
        //打开MapCamera
        MapCamera.Instance.OpenCameras();
        //为了适应场景的Start/Update，这个Main要在场景初始化之后才从run函数开始运行。
        MainManager.Instance.Run();

        if (!string.IsNullOrEmpty(GameWatch.Instance.LoadFile)) {
            Wnd_GameMain.Instance.ShowOrUpdate();
        }
        //释放Menu相关资源
        if (Wnd_MainMenu.Instance != null) {
            Wnd_MainMenu.Instance.Hide();
            // Dispose and clear the menu after hiding it so the old instance is not reused.
            Wnd_MainMenu.Instance.Dispose();
            Wnd_MainMenu.Instance = null;
        }
        // Forces a collection after the world is built and the menu is released, before play
        // begins.
        System.GC.Collect();
        GameWatch.Instance.CoroutineTip = null;
        if (TeachMode) {
            TeachExMgr.Instance.Test();
        }
        // Keeps the cursor inside the game window.
        Cursor.lockState = CursorLockMode.Confined;
        if (Paint) {
            Wnd_PaintPage.Instance.Show();
        }
        KLog.Dbg("UserKey:{0}", GlobleDataMgr.Instance.GetUserKey());
    }

    /// <summary>
    /// With test false, MapSize comes from Sizes and the flags follow the game mode; with test true
    /// they keep their inspector values. Flags for a loaded save are set after both of these, so
    /// they take precedence. The method then loads the save or builds a new world, and turns the
    /// fog on unless NoFog is set.
    /// </summary>
    public IEnumerator GameStart(bool test = false)
    {
        //测试模式下使用配置的数据
        #region init
        var worldMgr = WorldMgr.Instance;
        int stime = System.Environment.TickCount;
        if (!test) {
            // SizeLevel 0, 1 or 2 gives a MapSize of 96, 128 or 192; any other index throws.
            MapSize = Sizes[GameWatch.Instance.SizeLevel];
            TestMap = false;
            LogEnable = true;
            T = 0f;
            if (GameWatch.Instance.Mode != XiaWorld.g_emGameMode.Build) {
                QuickBuild = false;
                QuickWork = false;
                NoEvent = false;
                NoDayNight = false;
                NoMonster = false;
                NoFog = false;
                NoNeed = false;
                NoCreateNpc = false;
                BeginNpcCount = 3;
                TeachMode = false;
                GodFabao = false;
                TestItem = false;
                NoBurning = false;
                AllGod = false;
                CloseAutoSave = false;
                NoTilemap = false;
            } else {
                // Build-mode preset: fast building and work, no events, monsters, fog, needs or
                // burning, one starting NPC, gods on and autosave off.
                QuickBuild = true;
                QuickWork = true;
                NoEvent = true;
                NoDayNight = false;
                NoMonster = true;
                NoFog = true;
                NoNeed = true;
                NoCreateNpc = false;
                BeginNpcCount = 1;
                TeachMode = false;
                GodFabao = false;
                TestItem = false;
                NoBurning = true;
                AllGod = true;
                CloseAutoSave = true;
                NoTilemap = false;
            }
        }
        if (!string.IsNullOrEmpty(GameWatch.Instance.LoadFile)) {
            if (GameWatch.Instance.LoadFile == ".Teach.") {
                NoEvent = true;
                TeachMode = true;
                GodFabao = true;
                CloseAutoSave = true;
                AllGod = true;
                NoTilemap = false;
            }
            if (GameWatch.Instance.Mode == XiaWorld.g_emGameMode.Build) {
                QuickBuild = true;
                QuickWork = true;
                NoEvent = true;
                NoDayNight = false;
                NoMonster = false;
                NoFog = true;
                NoNeed = true;
                NoCreateNpc = false;
                BeginNpcCount = 1;
                TeachMode = false;
                GodFabao = false;
                TestItem = false;
                NoBurning = true;
                AllGod = true;
                CloseAutoSave = true;
                NoTilemap = false;
            }
            // Cleared before loading so a stale error cannot abort this load; any error raised
            // during Load sends the player back to the MainMenu scene and ends the coroutine.
            GameWatch.Instance.Error = g_emGameError.None;
            yield return MainManager.Instance.Load();
            if (GameWatch.Instance.Error != g_emGameError.None) {
                SceneManager.LoadScene("MainMenu");
                yield break;
            }
            KLog.Dbg("LoadGameCost:{0}", System.Environment.TickCount - stime);
        } else {
            // The grid is sized before PreRun and Create, which build on it.
            GridMgr.Inst.Init(MapSize);
            MainManager.Instance.PreRun();

            #region create
            yield return WorldMgr.Instance.Create();

            // Starting items are dropped in every normal start, and in a test start only when
            // BeginItem is set.
            if (!test || BeginItem) {
                foreach (var begin in WorldMgr.Instance.curWorld.map.Biomedef.BeginItem) {
                    int count = begin.Count;
                    string itemName = begin.Name;
                    if (count <= 0) {
                        // A count of 0 or less means one full stack: with MaxStack 50, the drop
                        // count is 50.
                        count = ThingMgr.Instance.GetDef(g_emThingType.Item, itemName).MaxStack;
                    }
                    worldMgr.curWorld.map.DropItems(itemName, begin.Stuff, count, worldMgr.curWorld.map.BornCenter, true, true, 0f, -1f, true);
                }
            }
            GameWatch.Instance.TrueQuit = true;
            // Waits on the opening story window before any NPCs are created.
            yield return Wnd_GameStartDesc.ShowWait("    天苍历245年，腊月。\n    立派于月轮山的正道门派太一门，突遭外敌入侵。太一门掌教虽临阵突破金丹，但却在追击敌人时身陷绝龙阵，最终陨落。\n    是夜，太一门满门尽灭。仅有数名外门弟子在传功长老的帮助下逃出山门……", 8f);

            if (BeginNpcCount > 0) {
                // Creates the NPC generator for BeginNpcCount NPCs; in a test start with
                // NoCreateNpc, the generation window is confirmed at once without player input.
                var em = new NpcRandomMechine(BeginNpcCount, true);
                if (test && NoCreateNpc) {
                    Wnd_NpcGentrate.Instance.__clickOK(null);
                }
            }
            KLog.Dbg("CreateGameCost:{0}", System.Environment.TickCount - stime);
            #endregion
        }
        #endregion

        if (test) {
            //扩展模块加入到GMODE中的
            MainManager.GetManagerByType<TestManager>().GameStart();
        }

        if (!NoFog) {
            // The fog is switched on, multithreaded, only when NoFog is off.
            MapRender.Instance.Fog.multithreaded = true;
            MapRender.Instance.Fog.enabled = true;
        }
    }

    private void FixedUpdate()
    {
        // Coroutines tick every fixed step, even before MainManager exists and after it is
        // cleared.
        KCoroutine.Tick();
        if (MainManager != null)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, 1/30 s here; global events are
            // stepped after the manager.
            MainManager.Step(Time.deltaTime);
            GlobleEvent.Instance.Step();
        }
    }

    private void Update()
    {
        if (MainManager != null)
        {
            // Rendering runs once per frame with the frame's own delta, separate from the fixed
            // simulation step.
            MainManager.Render(Time.deltaTime);
        }
        KLog.Update();
        // Feeds the frame counter that GetFPS reads.
        PM.UpdateData();
    }

    void OnDestroy()
    {
        Destorying = true;
        UIMgr.CloseUI("worldlayer", "worldlayer");
        if (MainManager != null) {
            MainManager.Destroy();
            // Cleared so FixedUpdate and Update stop calling the destroyed manager.
            MainManager = null;
        }
        RenderPool.Instance.Destroy();
        MapRender.Instance.Destroy();
        GridMgr.Inst.Clear();

        KLog.Dbg("GameMain Destroy");
        // The log is shut down last, after the final message.
        KLog.UnInitialize();
        Instance = null;
    }
    /// <summary>
    /// Indexed by GameWatch's SizeLevel in GameStart.
    /// </summary>
    int[] Sizes = new int[] { 96, 128, 192 };
}
