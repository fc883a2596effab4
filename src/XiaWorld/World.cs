/*
 * Holds the running game world as one static Instance: the map, warehouse, weather and saved
 * counters, plus the seeded random helpers that the rest of the game calls. A fresh world is set
 * up through MakeMap, Start and PlayerReady, and PlayerReady launches the intro coroutine that
 * ends with the teacher's arrival. A loaded world goes through LoadInit, which reseeds the random
 * helpers, and then LoadStart, which null-guards collections, restores the map and weather and
 * fires a day change. Step is the per-frame driver: it does nothing until IsStart is set, advances
 * a 600-second day and steps the map, weather and warehouse. Coroutines share waitEnd, poll
 * TolSecond, and check World.Instance after each wait because Destroy clears it.
 */
using UnityEngine;
using Newtonsoft.Json;
using Support.Debug;
using System.Collections.Generic;
using System.Collections;
using System;
using Character.Desc;
using XiaWorld.Fight;


namespace XiaWorld
{

    /// <summary>
    /// Only members marked JsonProperty are written to a save; fields such as GameEventDriver,
    /// FengshuiEnable, XianHe, waitEnd and CHelper start from their defaults after every load.
    /// </summary>
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class World
    {
        /// <summary>
        /// Static, so it is shared by every World; SetRandomSeed writes it and LoadInit and the
        /// copy constructor reseed from it.
        /// </summary>
        [JsonProperty]
        public static int Seed;

        [JsonProperty]
        public bool HasTeacher;

        [JsonProperty]
        public int SaveID;
        [JsonProperty]
        public string UserID;

        [JsonProperty]
        public WorldWarehouse Warehouse;

        [JsonProperty]
        public Map map;

        [JsonProperty]
        public g_emGameMode GameMode;

        [JsonProperty]
        public int ChallengeIndex;
        [JsonProperty]
        public bool NewBee;

        [JsonProperty]
        public bool RealMode;

        [JsonProperty]
        public Vector2 OurPlace = new Vector2(1263, 792);

        /// <summary>
        /// Reincarnation ids the player has already seen; AddReincarnateSee keeps each id at most
        /// once.
        /// </summary>
        [JsonProperty]
        public List<int> ReincarnateSee = new List<int>();
        /// <summary>
        /// Per-name best values: SaveFuValue only ever raises a stored entry, and GetFuValue reads
        /// a missing name as 0.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, float> FuSaves = new Dictionary<string, float>();
        public string GameEventDriver = "NormalFate";
        private int FengshuiEnable;

        private List<g_emBehaviourWorkKind> DisbaleFix = new List<g_emBehaviourWorkKind>() { g_emBehaviourWorkKind.Build, g_emBehaviourWorkKind.Cutoff };


        [JsonProperty]
        public bool LingView;

        public World()
        {
            // Registers this object as the global world straight away, so code reached from the
            // WorldWarehouse constructor can already see World.Instance.
            Instance = this;

            Warehouse = new WorldWarehouse(this);
            Weather = new WeatherMapData();
        }

        public World(World w)
        {
            Instance = this;
            // Reseeds from the current static Seed before copying, so any random calls made during
            // the copy are valid and follow that seed.
            SetRandomSeed(Seed);
            GameUlt.CopyJsonProperty(typeof(World), w, this);

            // After the copy, the warehouse's World link is set to this instance so it refers to
            // the new world.
            Warehouse.World = this;
        }

        public static World Instance { get; private set; }


        [JsonProperty]
        public WeatherMapData Weather { get; private set; }


        public bool Fengshui
        {
            get
            {
                // True as soon as the warehouse counts at least one "FengShui" building;
                // FengshuiEnable plays no part in it.
                return Warehouse.GetBuildingCount("FengShui") > 0;
            }
        }



        /// <summary>
        /// 一个地图年
        /// </summary>
        public float YearSecond
        {
            get
            {
                // Each day is 600 seconds of DaySecond, so on day 3 of the year at DaySecond 150
                // this gives 3 * 600 + 150 = 1950.
                return YearDayCount * 600 + DaySecond;
            }
        }


        # region  可以保存的变量

        [JsonProperty]
        public int FrameCount { get; private set; }


        public float DayHour
        {
            get
            {
                // Maps the 600-second day onto 24 hours, e.g. DaySecond 300 gives 300 / 600 * 24 =
                // 12.
                return DaySecond / 600 * 24;
            }
        }

        [JsonProperty]
        public int DayCount { get; private set; }
        // 一年中的第几天
        [JsonProperty]
        public int YearDayCount { get; set; }
        // 一个游戏走了多少秒
        [JsonProperty]
        public float TolSecond { get; private set; }
        // 一天走了多少秒
        [JsonProperty]
        public float DaySecond { get; private set; }

        /// <summary>
        /// Holds frame time not yet added to TolSecond; Step moves it across only once it reaches
        /// 0.1 seconds.
        /// </summary>
        [JsonProperty]
        private float TolSecondTemp;

        /// <summary>
        /// Countdown in game seconds; when Step brings it from above 0 to 0 or below, it starts the
        /// NewBorn coroutine once.
        /// </summary>
        [JsonProperty]
        public float Newborn;

        [JsonProperty]
        public bool KongMing { get; set; }

        [JsonProperty]
        public int YearCount { get; set; }

        /// <summary>
        /// Last DayCount on which the crane roll in Step fired; it is not saved, so after a load it
        /// starts at 0 and the rolls resume.
        /// </summary>
        private int XianHe;


        void ChangeDay()
        {
            // Cleared at every day change, so a KongMing value set during a day lasts only until
            // the next rollover or SetDay.
            KongMing = false;
            EventMgr.Instance.EventTrigger(g_emEvent.DayChange);
            Weather.ChangeDay();

            // The achievement check needs both conditions: at least 14400 real seconds (four
            // hours) since the application started, and a local clock hour from 0 to 5.
            if (Time.realtimeSinceStartup >= 14400)
            {
                DateTime d = DateTime.Now;
                if (d.Hour <= 5 && d.Hour >= 0)
                {
                    GameWatch.Instance.Achievement.UnLockAchievement(2023);
                }
            }
        }


        //判断一个游戏动作能否执行 比如需要npc带有某个属性才能执行此动作
        public bool CheckActionCondition(ActionCondition con, Npc npc)
        {
            return true;
        }

        [JsonProperty]
        public Dictionary<int, int> WorldFlags
        {
            get;
            private set;
        }

        public bool IsStart
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates the dictionary on first use; a later SetFlag with the same key overwrites the
        /// earlier value.
        /// </summary>
        public void SetFlag(int key, int v) {
            if (WorldFlags == null)
            {
                WorldFlags = new Dictionary<int, int>();
            }
            WorldFlags[key] = v;
        }

        public bool IsNight() {
           // With 600 seconds per day this means DaySecond at or below 125 or at or above 475.
           return DayHour <= 5 || DayHour >= 19;
        }

        /// <summary>
        /// A missing key reads as 0, so a flag that was never set cannot be told apart from one set
        /// to 0.
        /// </summary>
        public int GetFlag(int key)
        {
            if (WorldFlags == null)
            {
                WorldFlags = new Dictionary<int, int>();
            }
            int v = 0;
            WorldFlags.TryGetValue(key, out v);
            return v;
        }



        /// <summary>
        /// 灵气
        /// </summary>
        public void OpenLingView()
        {
            // Returns early so the Ling tilemap is switched on only once; LoadStart re-applies the
            // visibility after a load from the saved flag.
            if (LingView)
            {
                return;
            }
            LingView = true;
            MapRender.Instance.GetTilemap(g_emTileMapType.Ling).IsVisible = true;
        }


        /// <summary>
        /// 风水
        /// </summary>
        public void OpenFengshui()
        {
            FengshuiEnable += 1;
        }

        public void CloseFengshui()
        {
            FengshuiEnable -= 1;
        }

        /// <summary>
        /// 看见其它转世
        /// </summary>
        public void AddReincarnateSee(int id)
        {
            if (!ReincarnateSee.Contains(id))
            {
                ReincarnateSee.Add(id);
            }
        }

        public bool CheckReincarnateSee(int id)
        {
            return ReincarnateSee.Contains(id);
        }


        public float GetFuValue(string name)
        {
            float v = 0;
            FuSaves.TryGetValue(name, out v);
            return v;
        }

        /// <summary>
        /// Keeps the highest value seen: with 3 stored, v = 2 leaves 3 and v = 5 stores 5.
        /// </summary>
        public void SaveFuValue(string name, float v)
        {
            if (!FuSaves.ContainsKey(name))
            {
                FuSaves.Add(name, v);
            }
            else
            {
                if (v > FuSaves[name])
                {
                    FuSaves[name] = v;
                }
            }
        }

        #endregion


        public void LoadInit()
        {
            Instance = this;
            // Must run before any RandomRange or RandomRate call, because those assert that a seed
            // has been set.
            SetRandomSeed(World.Seed);
        }

        //载入，切换地图完成
        public void LoadStart()
        {
            // The collections are restored here if the save held null for them, so the rest of the
            // code can use them without null checks.
            if (WorldFlags == null)
            {
                WorldFlags = new Dictionary<int, int>();
            }
            if (ReincarnateSee == null)
            {
                ReincarnateSee = new List<int>();
            }
            if (FuSaves == null)
            {
                FuSaves = new Dictionary<string, float>();
            }
            map.AfterLoad();
            Weather.LoadInit(map);

            // Fires the DayChange event and the weather's day change for the loaded day, the same
            // as a real rollover does.
            ChangeDay();
            IsStart = true;

            if (LingView)
            {
                MapRender.Instance.GetTilemap(g_emTileMapType.Ling).IsVisible = true;
            }


            if (GameMode == g_emGameMode.Challenge)
            {
                // Challenge runs get a fresh helper on every load, built from the saved
                // ChallengeIndex, and Step then drives it each frame.
                CHelper = new ChallengeHelper(ChallengeIndex);
                CHelper.Enter();
            }

            // Re-runs the teacher arrival only for Normal or HardCore saves that never finished it
            // and are still on day 1 or earlier; ShowTeacher sets HasTeacher so this does not
            // repeat.
            if (!HasTeacher) 
            {
            if(GameMode == g_emGameMode.Normal  || GameMode == g_emGameMode.HardCore)
            {
                if(DayCount <= 1)
                {
                GameWatch.Instance.StartCoroutine(ShowTeacher());
                }
            }
            }

            GameFix();
        }



        private ChallengeHelper CHelper;

        private float waitEnd;

        //自然开始
        public void Start(int daycount = 80, float h = 8)
        {
            // Entry point for a fresh world: the weather is initialised against the map before
            // SetDay fires the first day change, and IsStart then lets Step and Render run.
            Weather.Init(map);
            SetDay(daycount, h);
            IsStart = true;
        }


        # region 地图相关




        public void MakeMap(Map m)
        {
            // Links the map back to this world before AfterInit, so AfterInit can reach World
            // through it.
            map = m;
            map.World = this;
            map.AfterInit();
        }

        //开始准备玩家
        public void PlayerReady()
        {
            GameWatch.Instance.TrueQuit = false;
            Npc lead = null;
            float maxwealth = 0;

            // Iterates a copy of the active player npcs, so calls made inside the loop can change
            // the live collection without breaking the enumeration.
            List<Npc> npcs = new List<Npc>(map.Things.GetPlayerActiveNpcs());
            foreach (var item in npcs)
            {
                if (item.IsLead)
                {
                    NpcMgr.Instance.AddNpcHotPoint(item.ID, 25);
                }
                item.AddModifier("Character_Initialization");
                item.AddMood("BaseExpect1");
                if (item.Reaincarnate > 0)
                {
                    AddReincarnateSee(item.Reaincarnate);
                }
                // Replays every stored experience on each starting npc.
                foreach (var e in item.PropertyMgr.ExperienceList)
                {
                    NpcExperienceMgr.DoExperience(item, e);
                }
            }


           {
                var sgong = new List<string>()
                {
                    "Gong_1_Shui",
                    "Gong_8_Jin",
                    "Gong_9_Mu",
                    "Gong_10_Huo",
                    "Gong_11_Tu",
                };
                // Unlocks one of the five starter gongs at random only when none is unlocked yet;
                // BeginEvent later reads GongList[0], so at least one entry must exist by then.
                if (SchoolMgr.Instance.GongList.Count == 0)
                {
                    SchoolMgr.Instance.UnLockGong(sgong[RandomRange(0, sgong.Count)], false);
                }

            GameWatch.Instance.StartMonoCoroutine(BeginEvent());
            }

        }


        IEnumerator BeginEvent()
        {
            Wnd_GameMain.Instance.Show();
            Wnd_GameMain.Instance.Hide();
            // Slows game time almost to a stop while the intro caption shows; MainManager.Play
            // follows once the caption returns.
            Time.timeScale = 0.01f;
            GameWatch.Instance.PlayBGM("bgm_open", false);
            yield return Wnd_GameStartDesc.ShowWait("数日逃亡之后……", 1.4f);
            GlobleDataMgr.Instance.NewCount++;
            MainManager.Instance.Play();
            MapCamera.Instance.OpenCameras();
            Wnd_GameMain.Instance.Show();
            MapCamera.Instance.LookKey(map.RandomBronGrid());
            yield return new WaitForSeconds(3);
            // Destroy sets Instance to null, so this check ends the coroutine if the world was
            // torn down during the wait.
            if (World.Instance == null)
                yield break;
            Wnd_SelectGongs2.Instance.Select(null, null, SchoolMgr.Instance.GongList[0]);
            MainManager.Instance.NeedSave();
            yield return ShowTeacher();

            // ShowTeacher has already finished with waitEnd at this point, so reusing the shared
            // field for the 60-second wait is safe in this order.
            waitEnd = TolSecond + 60;
            yield return new WaitUntil(delegate ()
            {
                return TolSecond >= waitEnd;
            });
            if (World.Instance == null)
                yield break;
            // The long rainstorm only starts when NewCount, raised once at the top of this
            // coroutine, is exactly 1.
            if (GlobleDataMgr.Instance.NewCount == 1 && World.Instance != null)
                Weather.BeginWeather("Rainstorm_Long");
        }

        #endregion




        public IEnumerator ShowTeacher()
        {
            if (World.Instance == null)
                yield break;
            // Waits are measured in TolSecond, which only moves in steps of 0.1 seconds or more
            // and only while Step runs, so they follow game time, not real time.
            waitEnd = TolSecond + 5;
            yield return new WaitUntil(delegate ()
            {
                return TolSecond >= waitEnd;
            });

            if (World.Instance == null)
                yield break;
            GameEventMgr.Instance.TriggerEvent(GEventEnum.JY_CP2_1000);

            waitEnd = TolSecond + 0.1f;
            yield return new WaitUntil(delegate ()
            {
                return TolSecond >= waitEnd;
            });


            Npc teacher = NpcRandomMechine.MakeReincarnateNpc(10000);

            ThingMgr.Instance.EquptNpc(teacher, 10, g_emNpcRichLable.Richest, false, true);
            List<int> born = new List<int>();
            // Gathers born-space cells with no item on them; if none are free, the teacher falls
            // back to map.RandomBronGrid.
            foreach (var item in map.BornSpace)
            {
                if (map.Things.GetThingAtGrid(item, g_emThingType.Item) == null)
                {
                    born.Add(item);
                }
            }

            var fabao = teacher.Equip.GetEquip(g_emEquipType.AtkFabao);
            if (fabao != null)
            {
                FightMgr.Instance.FabaoMgr.CreateFaBao(fabao, teacher, 0, g_emFaBaoMode.Practice);
            }
            NpcMgr.Instance.AddNpc(teacher, born.Count <= 0 ? map.RandomBronGrid() : born[RandomRange(0, born.Count)], World.Instance.map,g_emFightCamp.Friend);
            teacher.AddModifier("SysTeacherModifier");
            teacher.Needs.AddNeedValue(g_emNeedType.Practice, 9999);
            teacher.JobEngine.BeginJobImmediately(JobMgr.Instance.CreateJob("JobIdle", null, new System.Object[] { 1f, "Jumpoffjian", "落地" }));
            MapCamera.Instance.LookKey(teacher.Key);
            MapCamera.Instance.LockAtThing(teacher);
            // Clears every high plant or mine within radius 4 of the teacher: each is harvested
            // and dropped first, then removed, high plants through CutRemove and mines through
            // RemoveThing; other plants are left alone.
            GridMgr.Inst.DoAroundKey(teacher.Key, 4, delegate (int i, int node)
           {
               var pt = map.Things.GetThingAtGrid(node, g_emThingType.Plant) as PlantThing;
               if (pt != null)
               {
                   if (pt.def.Plant.Kind == g_emPlantKind.HighPlant || pt.def.Plant.Kind == g_emPlantKind.Mine)
                   {
                       if (pt.def.Plant.Kind == g_emPlantKind.HighPlant)
                       {
                           if (pt.View != null)
                               pt.View.CutEnd();
                       }
                       pt.DoHarvest(null, false);
                       pt.DoDrop(null, false);

                       if (pt.def.Plant.Kind == g_emPlantKind.HighPlant)
                       {
                           pt.CutRemove();
                       }
                       else
                       {
                           ThingMgr.Instance.RemoveThing(pt, false);
                       }
                   }
               }
               return true;
           });
            
            EffectPool.Instance.GetEffect(100003, teacher.Pos, 10f);
            teacher.SetSpecialFlag(g_emNpcSpecailFlag.TeachFlag);
            // Set here, so a save made after this point no longer triggers the teacher from
            // LoadStart.
            HasTeacher = true;
            yield return new WaitForSeconds(1);
            yield return Wnd_TalkPanel.ShowTalk("神秘修行者", UILogicMgr.Instance.GetTeacherData(10003));
            yield return new WaitForSeconds(2);
            MapCamera.Instance.LockAtThing(null);
        }


        IEnumerator Long()
        {
            yield return new WaitForSeconds(20);
            if (GlobleDataMgr.Instance.NewCount == 1 && World.Instance != null)
                Weather.BeginWeather("Rainstorm_Long");
        }


        public IEnumerator MakeMap(int size)
        {
            MapMaker maker = new MapMaker();
            map = new Map(size);
            map.Seed = GameWatch.Instance.Seed;
            // The biome is chosen by GameWatch.Instance.SizeLevel, which must index into Biomes,
            // so only 0 to 2 are valid.
            yield return maker.Make(Biomes[GameWatch.Instance.SizeLevel], size, size, this, map);
            maker.Destroy();
            map.AfterInit();
            maker = null;
        }




        private string[] Biomes = new string[]
        {
        "128Biome",
        "128Biome",
        "192Biome",
        };

        #region  Random
        /// <summary>
        /// Sets the static Seed, seeds KMathUtl and marks the helpers as ready; the random helpers
        /// below assert that this has happened.
        /// </summary>
        public static void SetRandomSeed(int seed)
        {
            Seed = seed;
            KMathUtl.SetRandomSeed(seed);
            m_bRandomInited = true;
        }

        public static float RandomRange(float a, float b)
        {
            GException.G_Assert(m_bRandomInited);
            float ret = KMathUtl.Random(a, b);
            return ret;
        }

        public static int RandomRange(int a, int b)
        {
            GException.G_Assert(m_bRandomInited);
            int ret = KMathUtl.Random(a, b);
            return ret;
        }

        /// <summary>
        /// Returns true when a draw from 0 to 1 is at or below a, so a = 0.25 succeeds about a
        /// quarter of the time.
        /// </summary>
        public static bool RandomRate(float a)
        {
            GException.G_Assert(m_bRandomInited);
            float v = RandomRange(0f, 1f);
            return v <= a;
        }

        /// <summary>
        /// Rejection sampling: each normal draw is rounded up, e.g. 2.3 becomes 3, and drawn again
        /// until it falls within min and max inclusive.
        /// </summary>
        public static int RandomNumberInNormalDistributionInt(float a, float b, int min, int max)
        {
            var v = Mathf.CeilToInt(RandomNumberInNormalDistribution(a, b));
            while (v < min || v > max)
            {
                v = Mathf.CeilToInt(RandomNumberInNormalDistribution(a, b));
            }
            return v;
        }

        public static float RandomNumberInNormalDistribution(float a, float b)
        {
            GException.G_Assert(m_bRandomInited);
            return KMathUtl.GetNumberInNormalDistribution(a, b);

        }

        static bool m_bRandomInited = false;

        #endregion





        public void SetDay(int daycount, float h, int curday = -1)
        {
            // DayCount is only replaced when curday is given; the default -1 keeps the current
            // count.
            if (curday >= 0)
                DayCount = curday;

            // Folds an absolute day number into the current year, and DaySecond takes the hour
            // scaled to 600, e.g. the default h = 8 gives 200.
            YearDayCount = daycount % Weather.YearLength;
            DaySecond = h / 24 * 600;

            ChangeDay();
        }


        public void Render(float dt)
        {
            if (!IsStart)
                return;
            Weather.Update(dt);
        }


        /// <summary>
        /// 逻辑侦帧更新
        /// </summary>
        /// <param name="dt"></param>
        public void Step(float dt)
        {
            if (!IsStart)
                return;
            if (GameMain.Instance.DebugMode)
                return;

            if (CHelper != null)
            {
                CHelper.Step(dt);
            }

            // At most one crane roll per day: each frame has a 0.1% chance to fire, which makes
            // four 1% tries and then records the day, even when none of the tries adds a crane.
            if (XianHe < DayCount)
            {
                if (RandomRate(0.001f))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (RandomRate(0.01f))
                        {
                            MapRender.Instance.AddXianHe();
                        }
                    }
                    XianHe = DayCount;
                }
            }


            FrameCount += 1;

            EventMgr.Instance.EventTrigger(g_emEvent.UpdateFrame);





            //逻辑侦帧更新
            TolSecondTemp += dt;
            // With dt = 0.033 the first three frames only build up 0.099; the fourth brings it to
            // 0.132 and the whole amount moves into TolSecond.
            if (TolSecondTemp >= 0.1f)
            {
                TolSecond += TolSecondTemp;
                TolSecondTemp = 0;
            }



            DaySecond += dt;

            // When a day ends, DayCount and YearDayCount go up; at Weather.YearLength the year
            // wraps to day 0 and YearCount rises, and DaySecond restarts at 0 before ChangeDay
            // runs.
            if (DaySecond >= 600)
            {
                DayCount++;

                YearDayCount += 1;
                if (YearDayCount >= Weather.YearLength)
                {
                    YearDayCount = 0;
                    YearCount++;
                    GameWatch.Instance.Achievement.CheckAchievement(g_emAchievementCountKind.YearChange, YearCount);
                }

                DaySecond = 0;
                ChangeDay();
            }

            map.Step(dt);

            Weather.Step(dt);
            Warehouse.Step(dt);

            if (Newborn > 0)
            {
                Newborn -= dt;
                if (Newborn <= 0)
                {
                    Newborn = 0;
                    GameWatch.Instance.StartCoroutine(NewBorn());
                }
            }
        }


        IEnumerator NewBorn()
        {
            Wnd_GameStartDesc.Instance.Show("春去冬来，草长莺飞。数年后……", 0);
            yield return new KWaitForSeconds(1);
            map.RandomKillSchool();
            Npc npc = null;
            // 0.1% chance to rebuild a stored reincarnation as the newcomer; otherwise, or when no
            // data is returned, a plain random npc is made.
            if (RandomRate(0.001f))
            {
                var data = NpcMgr.Instance.RandomReincarnateData();
                if (data != null)
                {
                    npc = NpcRandomMechine.RandomNpc("Human", data.Sex, 0, null, data.LastName, data.FristName, true);
                }
            }

            if (npc == null)
            {
                npc = NpcRandomMechine.RandomNpc();
            }
            ThingMgr.Instance.EquptNpc(npc, 0, (g_emNpcRichLable)RandomRange(0, 5));
            npc.SetCamp(g_emFightCamp.Player);
            npc.ChangeRank(g_emNpcRank.Worker, true, false);
            npc.AddModifier("Character_Initialization");
            npc.AddMood("BaseExpect1");

            NpcMgr.Instance.AddNpc(npc, map.RandomBronGrid(), map, g_emFightCamp.Player);

            if (WorldMgr.Instance.curWorld.map.Biomedef.BeginItem2 != null)
            {
                foreach (var kv in WorldMgr.Instance.curWorld.map.Biomedef.BeginItem2)
                {
                    var count = kv.Count;
                    var itemName = kv.Name;
                    // A non-positive count in the biome's starting items means one full stack,
                    // taken from the item def's MaxStack.
                    if (count <= 0)
                    {
                        count = ThingMgr.Instance.GetDef(g_emThingType.Item, itemName).MaxStack;
                    }
                    map.DropItems(itemName, kv.Stuff, count, npc.Key, true);

                }
            }

            npc.JobEngine.BeginJobImmediately(JobMgr.Instance.CreateJob("JobIdle", null, new System.Object[] { 20f, "ksLRDL", "观察四周" }));

            yield return new WaitForSeconds(10);
            Wnd_GameStartDesc.Instance.wait = 0.1f;
            yield return new WaitForSeconds(1);
            MapCamera.Instance.LookKey(npc.Key);
            GameEventMgr.Instance.TriggerEvent(GEventEnum.GF_EVT_QINGGANG1, npc);
        }
        #region 逻辑显示，混淆

        public Vector3 Key2Position(int key)
        {
            return GridMgr.Inst.Grid2Postion(key);
        }
        #endregion



        void GameFix()
        {
           // Runs CleanFood only for loaded saves whose LoadVersion is above 0 and no greater than
           // the fixed threshold.
           if( GameWatch.Instance.LoadVersion > 0 &&  GameWatch.Instance.LoadVersion <= 0.9462)
           {
               GlobleDataMgr.Instance.CleanFood();
           }
        }

        #region 工具

        public bool IsRealMode
        {
            get
            {
                // True only when both the RealMode flag is set and the game mode is HardCore.
                return RealMode && GameMode == g_emGameMode.HardCore;
            }
        }

        public int Position2GridKey(Vector3 pos)
        {
            // Shifts by half a cell before the lookup; Key2Position(a, b) subtracts the same
            // offset, so the two convert back and forth consistently.
            return GridMgr.Inst.Postion2Key(pos + P05);
        }
        public Vector3 Key2Position(int a, int b)
        {
            return GridMgr.Inst.Grid2Postion(a, b) - P05;
        }

        private Vector3 P05 = new Vector3(0.5f, 0.5f, 0);
        #endregion


        public void Destroy()
        {
            // Clearing Instance is the signal the running coroutines check after each wait to stop
            // working on a destroyed world.
            map.Destroy();
            map = null;
            Instance = null;
        }


        public void AddMood2AllPlayerNpc(string name, string ex = null)
        {
            var npcs = map.Things.GetPlayerActiveNpcs();
            foreach (var item in npcs)
            {
                item.AddMood(name, ex);
            }
        }
    }

}
