/*
 * MainManager is a singleton that owns every game manager module and drives them in the order they
 * were registered. The constructor registers them; Init, PreRun and Run then prepare the game.
 * After that, Step, Render, Save and Load pass each call to every module in list order, and
 * Destroy tears them down in reverse. Pause and Play share a counter of system pauses and a
 * player-pause flag. Together these decide Runing, which gates ticking, rendering and NPC
 * animation. Saving and loading run as coroutines that show progress through GameWatch tips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KSFramework;
using UnityEngine;
using XiaWorld.Fight;
using XiaWorld.SaveLoad;
using XM;

namespace XiaWorld
{
    public class MainManager
    {
        public static MainManager Instance { get; private set; }

        public bool Runing { get; private set; }

        public MainManager()
        {
            // The assert requires that no live instance exists. Destroy clears Instance, which is
            // what allows a new MainManager to be built later.
            GException.G_Assert(Instance == null, null);
            Instance = this;
            // Registration order is the order every per-module loop uses: PreRun, Init, Step,
            // Save, Load, AfterLoad and AfterLoad2. Destroy uses the reverse. Moving a line here
            // changes which module sees shared state first.
            AddManager(new EventMgr());
            AddManager(new LuaMgr());
            AddManager(new ReplayMgr());
            AddManager(new UiSetting());

            AddManager(new MapStoryMgr());
            AddManager(new SchoolGlobleMgr());
            AddManager(new SchoolMgr());

            AddManager(new PropertyMgr());
            AddManager(new ModifierMgr());
            AddManager(new BiomenMgr());
            AddManager(new PlacesMgr());
            AddManager(new PracticeMgr());

            AddManager(new TerrainMgr());
            AddManager(new ThingMgr());
            AddManager(new AreaMgr());

            AddManager(new CommandMgr());
            AddManager(new NpcMgr());
            AddManager(new EsotericaMgr());

            AddManager(new WorldMgr());
            AddManager(new FightMgr());

            AddManager(new JobMgr());
            AddManager(new GameEventMgr());
            AddManager(new UILogicMgr());
            AddManager(new TeachExMgr());
            AddManager(new TeachMgr());
            AddManager(new SaveMgr());
            AddManager(new MsgMgr());
            AddManager(new TestManager());
        }
            

        private bool Inited = false;
        /// <summary>
        /// This counts nested system pauses from Pause(true). Only the first of them actually stops
        /// the game, and only the matching last Play(..., true) can resume it.
        /// </summary>
        public int syspause = 0;
        /// <summary>
        /// This is set by a player Pause and cleared by a player Play. A system resume stays
        /// stopped while it is set.
        /// </summary>
        private bool playerpause = false;
        private bool hack = false;
        private bool friststep = false;
        /// <summary>
        /// This is the last requested speed, reapplied to Time.timeScale by every Play. Play(0)
        /// keeps it unchanged.
        /// </summary>
        float gamespeed = 1f;

        List<IManagerModule> m_lisManagers = new List<IManagerModule>();
        /// <summary>
        /// Modules are keyed by the full name of their runtime type, so lookups must use that exact
        /// concrete type.
        /// </summary>
        Dictionary<string, IManagerModule> m_mapManager = new Dictionary<string, IManagerModule>();

        public void PreRun()
        {
            for (int i = 0; i < m_lisManagers.Count; ++i)
                m_lisManagers[i].PreRun();
        }

        public void Run()
        {
            // Run only does its work once; later calls return at once.
            if (Inited)
                return;
            Inited = true;

            LuaMgr.Instance.InitGloble();
            GameEventMgr.Instance.Start();
            // The game starts running at the stored speed. Since this is a player-level Play, it
            // returns without effect while any system pause is held.
            Play(0);

            UIMgr.OpenDynmicWnd("worldlayer", "worldlayer");
        }

        public static T GetManager<T>()
        {
            return Instance.GetManagerByType<T>();
        }

        private void AddManager(IManagerModule manager)
        {
            GException.G_Assert(!m_lisManagers.Contains(manager), null);
            m_lisManagers.Add(manager);
            // Dictionary.Add throws on a repeated key, so two modules of the same type cannot both
            // be registered.
            m_mapManager.Add(manager.GetType().ToString(), manager);
        }

        public IEnumerator Init()
        {
            GameWatch.Instance.TipTitle = "载入配置";
            for (int i = 0; i < m_lisManagers.Count; ++i)
            {
                GameWatch.Instance.CoroutineTip = $"读取配置文件:{i}";
                // Each module's Init runs inside a WaitUntil predicate that returns true the first
                // time it is checked. This puts each Init behind its own yield, so the progress
                // tip can refresh between modules.
                yield return new WaitUntil(() =>
                {
                    m_lisManagers[i].Init();
                    return true;
                });
            }
        }

        public void Step(float dt)
        {
            // Before Run, only the UI logic module is ticked.
            if (!Inited)
            {
                var logic = GetManager<UILogicMgr>();
                logic?.Step(dt);
                return;
            }
            for (int i = 0; i < m_lisManagers.Count; ++i)
            {
                // While paused, a module still ticks if its PauseUpdate is true.
                if (Runing || m_lisManagers[i].PauseUpdate)
                    m_lisManagers[i].Step(dt);
            }
            if (Runing)
            {
                // Dividing by Time.timeScale counts time regardless of game speed. At speed 3, a
                // dt of 0.3 adds 0.1.
                savetime += dt / Time.timeScale;
                var autoSaveMinutes = GameWatch.Instance.GetAutoSaveTime();
                // The setting is in minutes, so 5 means an autosave once savetime reaches 300. A
                // setting of zero or less disables autosave.
                if (autoSaveMinutes > 0 && savetime >= autoSaveMinutes * 60 && !GameMain.Instance.CloseAutoSave)
                {
                    DoAutoSave();
                }

                // While hack is set, each running Step has a 0.1 chance of striking one or more
                // random walkable points in the life area.
                if (hack && World.RandomRate(0.1f))
                {
                    for (int i = 0; i < World.RandomRange(1, 4); ++i)
                    {
                        var key = World.Instance.map.GetRandomWalkAbleKeyinLifeArea();
                        World.Instance.map.StrikePoint(key, 100, 0.3f);
                    }
                }
            }
        }

        public void NeedSave()
        {
            // The large value makes the next running Step start an autosave, as long as autosave
            // is enabled and not closed.
            savetime= 999999f;
        }

        public void DoAutoSave(int q = 0)
        {
            savetime = 0f;
            // This system pause is paired with the Play(0, true) in the DoSave coroutine.
            Pause(true);
            GameWatch.Instance.StartMonoCoroutine(DoSave(q));
        }

        public void DoSave(string name)
        {
            savetime = 0f;
            Pause(true);
            GameWatch.Instance.StartMonoCoroutine(DoSave(0, name));
        }

        private IEnumerator DoSave(int quit = 0, string name = null)
        {
            // The wording depends on whether a name was given: a name means a manual save, no name
            // means an autosave.
            var _wnd = Wnd_Message.Show(!string.IsNullOrEmpty(name) ? "存档中..." : "自动存档..", 0, null, true, "存档");
            yield return new WaitForSecondsRealtime(0.5f);
            yield return Save(true, name);
            _wnd.Close();

            // quit chooses what happens after saving: 0 resumes the game, 1 returns to the menu, 2
            // quits the application. The last two never release the pause taken by the caller.
            if (quit == 0)
            {
                Play(0, true);
                if (!string.IsNullOrEmpty(name))
                {
                    Wnd_Message.Show("存档完毕！", 1);
                }
            }
            else if (quit == 1)
            {
                GameWatch.Instance.Back2Menu();
            }
            else if (quit == 2)
            {
                GameWatch.Instance.TrueQuit = true;
                Application.Quit();
            }
        }

        bool doing = false;
        float savetime = 0;

        /// <summary>
        /// The doing flag blocks a second save while one is in progress. An overlapping call ends
        /// at once, without pausing. Paired with the caller's pause, the counter goes like this:
        /// DoAutoSave takes syspause to 1, this method takes it to 2, the Play near the end drops
        /// it to 1, and DoSave's Play drops it to 0 and resumes.
        /// </summary>
        public IEnumerator Save(bool auto = false, string filename = null, bool bug = false, bool txt = false)
        {
            if (doing)
                yield break;

            Pause(true);
            doing = true;

            var tick = Environment.TickCount;

            SL_GAME data = new SL_GAME();
            data.MapSize = World.Instance.map.Size;
            data.Seed = GameWatch.Instance.Seed;
            data.Version = Application.version;

            string js = null;
            bool ok = true;
            GameWatch.Instance.TipTitle = "记录世界";
            GameWatch.Instance.CoroutineTip = "准备数据";
            yield return new WaitForFixedUpdate();
            // Every module writes its part into data, and the result is serialized to JSON in a
            // single predicate run. Any exception is logged and marks the save as failed instead
            // of ending the coroutine.
            yield return new WaitUntil(() =>
            {
                try
                {
                    for (int i = 0; i < m_lisManagers.Count; ++i)
                    {
                        m_lisManagers[i].Save(data);
                    }

                    js = Newtonsoft.Json.JsonConvert.SerializeObject(data, GameWatch.JsonSetting);
                }
                catch (Exception e)
                {
                    KLog.Log(KLogLevel.Error, e.ToString());
                    ok = false;
                }

                return true;
            });
            if (ok)
            {
                GameWatch.Instance.CoroutineTip = "写入数据";
                yield return new WaitForFixedUpdate();
                yield return new WaitUntil(() =>
                {
                    try
                    {
                        if (GameWatch.Instance.NormalBegin || auto)
                        {
                            // A hardcore autosave always writes to slot 0 under the current load
                            // file name. It first creates a timestamp name if there is none.
                            if (auto && World.Instance.GameMode == g_emGameMode.HardCore)
                            {
                                if (string.IsNullOrEmpty(GameWatch.Instance.LoadFile))
                                    GameWatch.Instance.LoadFile = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss");

                                SaveMgr.Instance.Save(js, GameWatch.Instance.LoadFile, 0, World.Instance.GameMode, txt);
                            }
                            else
                            {
                                // Manual saves use slot 0; autosaves take their slot from
                                // GlobleDataMgr.GetAutoSaveIndex.
                                SaveMgr.Instance.Save(js, filename, auto ? GlobleDataMgr.Instance.GetAutoSaveIndex() : 0, World.Instance.GameMode, txt);
                            }
                        }
                        else
                        {
                            // This branch runs only for a manual save when the game did not start
                            // normally. It writes to the fixed TestSaveLoad name in normal mode.
                            SaveMgr.Instance.Save(js, "TestSaveLoad", 0, g_emGameMode.Normal, txt );
                        }
                    }
                    catch (Exception e)
                    {
                        KLog.Log(KLogLevel.Error, e.ToString());
                        ok = false;
                    }

                    return true;
                });
            }
            
            
            if (ok)
            {
                GameWatch.Instance.CoroutineTip = "即将完成";
                yield return new WaitForFixedUpdate();
                // Hardcore saves also record the save ID with the total elapsed seconds, unless
                // bug is set.
                if (!bug && World.Instance.GameMode == g_emGameMode.HardCore)
                {
                    GlobleDataMgr.Instance.SetSaveTime(World.Instance.SaveID, World.Instance.TolSecond);
                }
                GlobleDataMgr.SaveData();
                KLog.Dbg("SaveGameCost:{0}", Environment.TickCount - tick);
                Resources.UnloadUnusedAssets();
                GC.Collect();
                GameWatch.Instance.CoroutineTip = null;
            }

            // This releases the system pause taken at the start, on success and on failure alike.
            Play(0, true);

            if (!ok)
            {
                // doing is reset on both paths, so a failed save does not block later saves.
                doing = false;
                GameWatch.Instance.CoroutineTip = null;
                Wnd_Message.Show(
                    "非常抱歉！存档失败。\n愤怒的您可能会责怪开发团队，您的确有理由这样做，这本不应该发生。\n我们非常抱歉！请尝试读取旧的存档。\n如果需要支持或者报告问题，请发送邮件至:support@studio.example。", 1, null, false);
                yield break;
            }

            doing = false;
        }

        private SL_GAME loaddata;

        public IEnumerator Load()
        {
            GameWatch.Instance.TipTitle = "读取存档";
            GameWatch.Instance.CoroutineTip = "载入存档文件";
            WorldMgr.Instance.IsLoading = true;
            try
            {
                // This special name loads the save bundled in the TeachSave resource instead of a
                // file on disk. A null load file falls back to TestSaveLoad.
                if (GameWatch.Instance.LoadFile == ".Teach.")
                    loaddata = SaveMgr.Instance.LoadFromTxt<SL_GAME>(Resources.Load<TextAsset>("TeachSave").text);
                else
                    loaddata = SaveMgr.Instance.Load<SL_GAME>(GameWatch.Instance.LoadFile ?? "TestSaveLoad");
            }
            catch (Exception e)
            {
                KLog.Err(e.ToString());
                loaddata = null;
            }

            if (loaddata == null)
            {
                GameWatch.Instance.Error = g_emGameError.LoadFail;
                yield break;
            }

            for (int i = 0; i < m_lisManagers.Count; ++i)
            {
                GameWatch.Instance.CoroutineTip = $"读取存档:{i}";
                // Each module's Load is itself a coroutine. If any module sets GameWatch's Error,
                // loading stops and the after-load passes do not run.
                yield return m_lisManagers[i].Load(loaddata);
                if (GameWatch.Instance.Error != g_emGameError.Normal)
                    yield break;
            }

            // A hardcore save that fails GlobleDataMgr's check sets hack. The game is then moved
            // to normal mode, and random point strikes are enabled in Step.
            if (World.Instance.GameMode == g_emGameMode.HardCore && !GlobleDataMgr.Instance.CheckSaveVaild())
            {
                hack = true;
            }

            // Both after-load passes read loaddata, so they must run after every module's Load and
            // before loaddata is cleared.
            AfterLoad();
            AfterLoad2();
            loaddata = null;

            if (hack)
            {
                GameWatch.Instance.Mode = g_emGameMode.Normal;
                World.Instance.GameMode = g_emGameMode.Normal;
                GameWatch.Instance.BuryingPoint(BuryingPointType.GodHit, 1);
                Wnd_Message.Show("逆转因果，有干天和。已无法在真仙模式下使用。\n(你已经离开真仙模式)", 1,
                    rs => { World.Instance.Weather.BeginWeather("LightningStorm_Hack", true); });
            }
        }

        public void AfterLoad()
        {
            try
            {
                for (int i = 0; i < m_lisManagers.Count; ++i)
                {
                    m_lisManagers[i].AfterLoad(loaddata);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void AfterLoad2()
        {
            try
            {
                for (int i = 0; i < m_lisManagers.Count; ++i)
                {
                    m_lisManagers[i].AfterLoad2(loaddata);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            // After this point, a later call to AfterLoad would pass null to every module.
            loaddata = null;
        }

        public void Render(float dt)
        {
            if (!Runing)
                return;
            ThingMgr.Instance.Render(dt);
            WorldMgr.Instance.Render(dt);
            MsgMgr.Instance.Render(dt);
        }

        /// <summary>
        /// A system pause only acts on the first nesting level. A player pause always acts. Pausing
        /// leaves Time.timeScale at 1 and signals -1 as the speed; the real stop comes from Runing
        /// becoming false.
        /// </summary>
        public void Pause(bool sys = false)
        {
            if (sys)
            {
                ++syspause;
                if (syspause > 1)
                    return;
            }
            else
            {
                playerpause = true;
            }
            Time.timeScale = 1;
            EventMgr.Instance.EventTrigger(g_emEvent.GameSpeedChange, null, -1f);
            if (Runing)
            {
                var lis = ThingMgr.Instance.GetThingList(g_emThingType.Npc);
                if (lis != null)
                    foreach (Npc npc in lis)
                    {
                        // Animation is paused only for NPCs that have a view, whose AtG is true
                        // and that are not hidden. Play uses the same filter to resume them.
                        if (npc.view == null || !npc.AtG || npc.IsHide)
                            continue;
                        npc.view.PauseAni();
                    }
            }

            Runing = false;
        }

        public void Play(float speed = 0, bool sys = false)
        {
            // Player resumes are ignored while any system pause is held.
            if (syspause > 0 && !sys)
                return;
            if (sys)
            {
                syspause--;
                if (syspause > 0)
                    return;
                if (playerpause)
                    return;
            }
            else
            {
                playerpause = false;
            }
            // Only a positive speed replaces the stored one. Play(0) resumes at the last chosen
            // speed.
            if (speed > 0)
            {
                if (gamespeed != speed)
                    gamespeed = speed;
            }
            EventMgr.Instance.EventTrigger(g_emEvent.GameSpeedChange, null, gamespeed);
            Time.timeScale = gamespeed;
            Runing = true;
            var lis = ThingMgr.Instance.GetThingList(g_emThingType.Npc);
            if (lis != null)
                foreach (Npc npc in lis)
                {
                    if (npc.view == null || !npc.AtG || npc.IsHide)
                        continue;
                    npc.view.ContinueAni();
                }
        }

        public void ChangeSpeed(float speed)
        {
            // While paused, a speed change is only stored; the next Play uses it.
            if (Runing)
                Play(speed);
            else
                gamespeed = speed;
        }

        public void Destroy()
        {
            Runing = false;

            UIMgr.CloseUI("worldlayer", "worldlayer");
            // Modules are destroyed in reverse registration order. A failure is logged and does
            // not stop the remaining modules.
            for(int i = m_lisManagers.Count - 1; i >= 0; --i)
            {
                try
                {
                    m_lisManagers[i].Destroy();
                    KLog.Dbg("{0} Destory!", m_lisManagers[i].GetType().Name);
                }
                catch (Exception e)
                {
                    KLog.Err(e.ToString());
                }
            }
            m_lisManagers.Clear();
            Instance = null;
        }

        public T GetManagerByType<T>()
        {
            IManagerModule manager;
            // The key is the full name of T. If T is a base type or an interface rather than the
            // registered concrete type, no match is found and default is returned.
            if (m_mapManager.TryGetValue(typeof(T).ToString(), out manager))
                return (T)(object)manager;
            return default(T);
        }
    }
}
