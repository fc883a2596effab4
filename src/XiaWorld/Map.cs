/*
 * Holds one square map of Size by Size cells and ties its data layers together: terrain, things,
 * Ling, snow, spread and map effects. It also keeps two A* grids, a base grid and a fog grid whose
 * unrevealed cells carry an extra 1000 cost while fog is on, plus flat walkability arrays and
 * reachability caches that mirror them. Init builds every layer for a new map and uses the grids
 * that the Map(int) constructor made. A loaded map goes through LoadSaveData and then AfterLoad,
 * and both paths register event handlers that Destroy removes. Step advances caches, layers,
 * returning animals and timed arrivals each frame, and Draw sets up fog rendering. The other
 * members answer per-cell queries (paths, temperature, light, beauty, element mix), spawn joiners
 * and enemies at map edges, drop items near a cell and flood-fill enclosed rooms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XiaWorld.Fight;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// 就是整个地图容器，这是个系统容器
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class Map : SLClassDataAddion<SL_Map>
    {
        #region Property And Variable

        public World            World   { get; set; }

        /// <summary>
        /// Marked for JSON, so it comes back with the map. Things, Spread and Effect carry no
        /// JsonProperty and are rebuilt in LoadSaveData instead.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public TerrainData      Terrain;
        /// <summary>
        /// Not JSON-serialized. LoadSaveData creates a fresh ThingsData sized Size by Size.
        /// </summary>
        public ThingsData       Things;
        [Newtonsoft.Json.JsonProperty]
        public LingMapData      Ling;
        [Newtonsoft.Json.JsonProperty]
        public string           Seed;
        /// <summary>
        /// Not JSON-serialized. Its state travels through SL_Map: GetSaveData writes it and
        /// LoadSaveData reads it back.
        /// </summary>
        public SpreadMapData    Spread;
        /// <summary>
        /// Recreated empty on load. AfterLoad replays the stored fertility boosts from
        /// FertilityAddtion into it.
        /// </summary>
        public EffectMapData    Effect; //效能数据地图
        [Newtonsoft.Json.JsonProperty]
        public SnowData         Snow; //地图积雪图

        /// <summary>
        /// Each node holds one unit whose cost starts at 1 in _Init and is shifted by
        /// AddNodeWalkCost. PathFind and CheckPath use this grid when fogpath is off.
        /// </summary>
        AStarUtils          Astar;      //基础地形阻挡地图
        /// <summary>
        /// Same layout as Astar with an added fog penalty. While fog is on, cells start at cost
        /// 1001, and OpenFogPathNode removes 1000 once per cell, using node.UserData to remember
        /// which cells were opened.
        /// </summary>
        AStarUtils          FogAstar;   //遮挡层地表地图

        /// <summary>
        /// Only the name is saved. The Biomedef property resolves it to a definition on first read
        /// and caches the result.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        string BiomeName;
        /// <summary>
        /// Day on which the firecracker sequence last fired. AddFirecrackerCount compares it with
        /// World.DayCount, so the sequence fires at most once per day.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public int WuLongDay;

        /// <summary>
        /// Reachability cache for the fog grid, used by PathFind for justtouch queries. It is
        /// cleared whenever a fog node's walkable flag flips and at the end of AfterLoad.
        /// </summary>
        public MapTouchCache pathTouchFog; //路径缓存
        /// <summary>
        /// Reachability cache for the base grid, used by PathFind for justtouch queries.
        /// AddNodeWalkCost clears it when a base node's walkable flag flips.
        /// </summary>
        public MapTouchCache pathTouch; //路径缓存

        /// <summary>
        /// Not marked for JSON, so the running total starts again at zero for a loaded map.
        /// </summary>
        int FirecrackerCount;
        BiomeDef _Biomedef;
        /// <summary>
        /// Shared list that PathFind returns as a non-null result for cached justtouch queries. Its
        /// contents carry no path, so callers can only test it against null.
        /// </summary>
        static List<int> pathtouhrs = new List<int>();
        /// <summary>
        /// Orthogonal offsets for FindRoom's flood fill. Diagonal cells are never followed, so two
        /// cells join a room only through a shared edge.
        /// </summary>
        static Vector2[] sFindRoomPoint = new Vector2[] { new Vector2(0f, -1f), new Vector2(0f, 1f), new Vector2(-1f, 0f), new Vector2(1f, 0f) };
        /// <summary>
        /// Scratch flag for one room search. FindRoom resets it, CantMakeRoom sets it when it meets
        /// a door or a working room-making building, and FindRoom accepts a region only when the
        /// flag ends up true.
        /// </summary>
        bool manbuild;

        /// <summary>
        /// Created by the first AddLifeArea call. While it is null or smaller than BornSpace, the
        /// activity queries fall back to BornSpace.
        /// </summary>
        public AreaBase LifeArea { get; private set; }
        /// <summary>
        /// Step reads and removes entries from the end of the list, so the most recently added
        /// animal is the one handled next.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        List<MapAnimalHideData> AnimalData = new List<MapAnimalHideData>();

        /// <summary>
        /// 地图公用属性数据
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        Dictionary<int, float> MapProperty = new Dictionary<int, float>();

        /// <summary>
        /// AddHotFreePoint appends without a duplicate check. RemoveHotFreePoint removes every copy
        /// of a key, and GetRandomHotPoint weights duplicated keys more heavily.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        List<int> HotFreePoints = new List<int>();

        /// <summary>
        /// Pending timed arrivals, saved with the map. Step fires each entry once World.TolSecond
        /// reaches its Trigger and then removes it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        List<AddJoinerData> DelayJoiners = new List<AddJoinerData>();

        /// <summary>
        /// 工作领域缓存 用于储存一个个能够走到的格子
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        List<int> WalkAbleCache = new List<int>();

        /// <summary>
        /// 个人统计 永久性肥力增幅
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        Dictionary<int, float> FertilityAddtion = new Dictionary<int, float>();

        /// <summary>
        /// Spawn-area cells. RandomBronGrid indexes into this list directly, so it must be
        /// non-empty whenever that method runs.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public List<int> BornSpace = new List<int>();
        [Newtonsoft.Json.JsonProperty]
        public int BornCenter = -1;
        /// <summary>
        /// Reference count per modifier name. The modifier goes onto player NPCs when a count is
        /// first created and comes off when the count returns to 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Dictionary<string, int> GlobleModofier= new Dictionary<string, int>();

        /// <summary>
        /// Flat copy of each fog node's walkable flag, indexed by grid key. Every method that
        /// changes a fog node's cost updates it, so CheckDatakeyWalkAbleFog can skip the node
        /// lookup.
        /// </summary>
        private bool[] m_arrWalkableFog = new bool[0];  //是否可行走（不包含物件遮罩）
        /// <summary>
        /// Flat copy of each base node's walkable flag, indexed by grid key. _Init and
        /// AddNodeWalkCost keep it in step with Astar.
        /// </summary>
        private bool[] m_arrWalkable = new bool[0];  //是否可行走（不包含物件遮罩）

        /// <summary>
        /// Counts how many times each cell was added to the life area. A cell leaves LifeArea only
        /// when its count drops back to 0, and IsInActivityScope uses the keys for a constant-time
        /// lookup.
        /// </summary>
        Dictionary<int, int> m_mapLifeAreaCount = new Dictionary<int, int>(); //工作边角数据
        #endregion

        #region Contructor Del
        /// <summary>
        /// Allocates no grids. _Init, called from LoadSaveData, must run before any path or
        /// walkability call.
        /// </summary>
        public Map() 
        { 
            
        }

        public Map(int s) 
        {
            // Size must be set first, because _Init sizes both A* grids, both walkability arrays
            // and both caches from it.
            Size = s;
            _Init();
        }
        #endregion

        #region PropertyFun
        public GridManagerEx<LingMapData.LQData> GDM
        {
            // Returns Ling's m_cLQ grid directly, so Ling must already be assigned.
            get { return Ling.m_cLQ; }
        }

        [Newtonsoft.Json.JsonProperty]
        public int Size { get; private set; } //地图横向和纵向边长

        public BiomeDef Biomedef
        {
            get
            {
                // The lookup runs once, and later reads reuse the cached definition until the
                // setter clears it.
                if (_Biomedef == null)
                {
                    _Biomedef = BiomenMgr.Instance.GetBiomenDef(BiomeName);
                }
                return _Biomedef;
            }
            // Stores only the name, which is what gets saved, and drops the cache so the next read
            // looks the definition up again through BiomenMgr.
            set { BiomeName = value.Name; _Biomedef = null; }
        }
        #endregion

        #region General Fun
        public void AddFirecrackerCount(int c)
        {
            FirecrackerCount += c;
            // Fires only when a positive change lands exactly on 9, at night, on a day later than
            // WuLongDay. For example, a count of 8 plus 1 on day 12 with WuLongDay 11 fires and
            // sets WuLongDay to 12, while a jump from 7 to 10 never fires.
            if (c > 0 && FirecrackerCount == 9 && World.IsNight()  && WuLongDay < World.DayCount)
            {
                WuLongDay = World.DayCount;
                // WuLongDay is still updated while loading, but the spawn coroutine is started
                // only outside loading.
                if (!WorldMgr.Instance.IsLoading)
                {
                    GameWatch.Instance.StartMonoCoroutine(BeginWulong());
                }
            }
        }

        IEnumerator BeginWulong()
        {
            // Picks a random map edge with World.RandomRange(1, 5) cast to a direction. The
            // leading NPC and all followers spawn at this one edge cell.
            var key = GetRandomSideKey((g_emThingDir)World.RandomRange(1, 5));

            var ymon =  ThingMgr.Instance.AddNpc("NY_Zhuyao", key, World.Instance.map, g_emFightCamp.Friend);
            // The leading NPC gets a five-second simple action command before the followers
            // appear.
            ymon.AddSimpleActionCommand(5f, "ksLRDL", "围观");

            // Counts ten World frames rather than Unity frames before the followers are spawned.
            var saves = World.Instance.FrameCount + 10;
            yield return new WaitUntil(() => { return World.Instance.FrameCount >= saves; });

            // Four followers by default. With a non-zero FengShui value the count is 11 minus that
            // value, so a FengShui of 3 gives 8 followers.
            var count = 4;
            if(SchoolMgr.Instance.FengShui != 0)
            {
                count = 11 - (int)SchoolMgr.Instance.FengShui;
            }

            for (int i = 0; i < count; i++)
            {
                ThingMgr.Instance.AddNpc("NY_Jingguai", key, World.Instance.map, g_emFightCamp.Friend);
                // Yields after each spawn, so the followers appear one per fixed update instead of
                // all in one frame.
                yield return new WaitForFixedUpdate();
            }
        }
        public override SL_Map GetSaveData()
        {
            // Only Spread writes into SL_Map here. The other saved map state travels through the
            // JSON-marked fields.
            var rs = new SL_Map();
            Spread.GetSaveData(rs);
            return rs;
        }

        public bool IsInDark(int key, bool checkvaild = true)
        {
            // With checkvaild set, an invalid key counts as dark, which makes callers such as
            // AddFertilityAddtion skip it. With NoFog nothing valid is dark.
            if (checkvaild && !GridMgr.Inst.KeyVaild(key)) return true;
            if (GameMain.Instance.NoFog) return false;
            return MapRender.Instance.Fog.IsInDrak(key);
        }

        public void AddGlobleModifier(string name)
        {
            // A name already present only gets its count raised. The NPCs received the modifier
            // when the name was first added.
            if (GlobleModofier.ContainsKey(name))
            {
                GlobleModofier[name]++;
                return;
            }
            GlobleModofier[name] = 1;
            // Only NPCs active at this moment get the modifier. NPCs that join later receive it
            // through ApplyGlobleModifier.
            foreach (var npc in Things.GetPlayerActiveNpcs())
            {
                npc.AddModifier(name, 1, false);
            }
        }

        public void RemoveGlobleModifier(string name)
        {
            // Unknown names are ignored. For example, a name added twice and removed once keeps a
            // count of 1, so the NPCs keep the modifier until the second removal.
            if (!GlobleModofier.ContainsKey(name)) return;
            GlobleModofier[name]--;
            if (GlobleModofier[name] == 0)
            {
                GlobleModofier.Remove(name);
                foreach (var npc in Things.GetPlayerActiveNpcs())
                {
                    npc.PropertyMgr.RemoveModifier(name, false);
                }
            }
        }

        public void ApplyGlobleModifier(Npc npc)
        {
            // Applies each stored name once, whatever its count, because the modifier itself is
            // not stacked per count.
            foreach (KeyValuePair<string,int> keyValuePair in GlobleModofier)
            {
                if (keyValuePair.Value > 0)
                {
                    npc.AddModifier(keyValuePair.Key, 1, false);
                }
            }
        }

        public void RandomKillSchool()
        {
            // Moves the calendar forward by a random number of years and sets a random hour before
            // the terrain, things and areas are altered.
            World.Instance.YearCount += World.RandomRange(3, 6);
            World.Instance.SetDay(World.Instance.YearDayCount, World.RandomRange(1, 23), WorldMgr.Instance.curWorld.DayCount);

            // Terrain and Things apply their own version of the change. Afterwards this method
            // places corpse plants on spawn cells.
            Terrain.RandomKillSchool();

            Things.RandomKillSchool();

            var key = RandomBronGrid();
            // Any building and any plant on the chosen spawn cell are removed first, so the new
            // plant has a free cell.
            var thing = Things.GetThingAtGrid(key, g_emThingType.Building);
            if (thing != null)
            {
                ThingMgr.Instance.RemoveThing(thing);
            }

            var plant = Things.GetThingAtGrid(key, g_emThingType.Plant);
            if (plant != null)
            {
                ThingMgr.Instance.RemoveThing(plant);
            }

            // The cast yields null if the created thing is not a PlantThing, so progress is set
            // only when it is one. Both progress values go to 100 and UpdateSize refreshes its
            // display.
            var ap = ThingMgr.Instance.AddPlantThing(key, "Box_Corpse_OldMan1", this) as PlantThing;
            if(ap != null)
            {
                ap.GrowProgress = 100;
                ap.HarvestProgress = 100;
                ap.UpdateSize();
            }

            // A further random batch of corpse plants, each on its own random spawn cell and
            // cleared the same way. Two picks may land on the same cell, in which case the later
            // one replaces the earlier.
            var count = World.RandomRange(3, 7);
            for ( int i = 0; i <count; i++)
            {
                key = RandomBronGrid();
                thing = Things.GetThingAtGrid(key, g_emThingType.Building);
                if (thing != null)
                {
                    ThingMgr.Instance.RemoveThing(thing);
                }

                plant = Things.GetThingAtGrid(key, g_emThingType.Plant);
                if (plant != null)
                {
                    ThingMgr.Instance.RemoveThing(plant);
                }

                ap = ThingMgr.Instance.AddPlantThing(key, "Box_Corpse_OldMan2", this) as PlantThing;
                if (ap != null)
                {
                    ap.GrowProgress = 100;
                    ap.HarvestProgress = 100;
                    ap.UpdateSize();
                }
             }

            // Areas are handled last, after all terrain and thing changes are done.
            AreaMgr.Instance.RandomKillSchool();

        }

        public bool IsInLight(int key)
        {
            // Unlike IsInDark, this does not validate the key before asking the fog renderer.
            if (GameMain.Instance.NoFog) return true;
            return MapRender.Instance.Fog.IsInLight(key);
        }

        /// <summary>
        /// 添加临时的肥力增幅
        /// </summary>
        /// <param name="key"></param>
        /// <param name="f"></param>
        public void AddFertilityAddtion(int key, float f)
        {
            // Keeps the total added fertility per cell at most 0.5. For example, with 0.3 already
            // added and f = 0.4, a = min(0.4, 0.2) = 0.2, the total reaches 0.5, and every later
            // call returns early.
            if (IsInDark(key)) return;
            // Only cells with positive fertility take a boost, so barren ground stays barren.
            if (GetFertility(key) > 0)
            {
                var ef = Effect.GetEffectData(key, g_emMapEffectKind.Fertility);
                if (ef != null && ef.addv >= 0.5f) return;
                var a = Mathf.Min(f, 0.5f - (ef == null ? 0 : ef.addv));
                Effect.AddEffect(key, g_emMapEffectKind.Fertility, a);

                // The boost is also recorded here because Effect is rebuilt empty on load.
                // AfterLoad reapplies these totals.
                if (!FertilityAddtion.ContainsKey(key))
                {
                    FertilityAddtion[key] = a;
                }
                else
                {
                    FertilityAddtion[key] += a;
                }
            }
        }

        public void AddWalkAbleCache(int key)
        {
            if (WalkAbleCache == null)
            {
                WalkAbleCache = new List<int>();
            }
            // Keeps only the 25 most recent keys by dropping the oldest. Repeated keys are allowed
            // and raise that cell's chance in random picks.
            WalkAbleCache.Add(key);
            if (WalkAbleCache.Count > 25)
            {
                WalkAbleCache.RemoveAt(0);
            }

        }

        public int GetRandomWalkAbleKeyinLifeArea()
        {
            // Prefers a random cell from the cache. Otherwise it uses GetActivityScope, which must
            // not be empty for the index to be valid.
            if (WalkAbleCache != null && WalkAbleCache.Count > 0)
            {
                return WalkAbleCache[World.RandomRange(0, WalkAbleCache.Count)];
            }
            var list = GetActivityScope();
            return list[World.RandomRange(0, list.Count)];
        }
        #endregion

        #region 延时召唤
        public void AddDelayJoiner(string race, int count, int level, float delay, float[] fb = null)
        {
            AddJoinerData data = new AddJoinerData();
            data.Count = count;
            data.Race = race;
            data.Level = level;
            // Trigger is absolute: the current World.TolSecond plus the delay. Step compares it
            // directly against TolSecond.
            data.Trigger = World.TolSecond + delay;
            data.FB = fb;

            // When it fires, Step passes this entry to AddJoiner with event id 0.
            DelayJoiners.Add(data);
        }

        public void AddDelayEnemy(string race, int count, int level, float delay, g_emNpcRichLable rich, float atktime)
        {
            AddJoinerData data = new AddJoinerData();
            data.Count = count;
            // Enemy entries make Step call AddEnemyAtSide once per Count, each at a random edge,
            // with an attack wait of 0 and the stored attack time.
            data.Enemy = true;
            data.Race = race;
            data.Level = level;
            data.Trigger = World.TolSecond + delay;
            data.AtkTime = atktime;
            data.Rich = rich;

            DelayJoiners.Add(data);
        }
        #endregion

        #region Event Handle
        public override void LoadSaveData(SL_Map data)
        {
            // The order matters. _Init rebuilds grids and caches from the saved Size. Effect,
            // Things and Spread are then recreated because they are not JSON fields.
            // MapRender.Init reads Biomedef, which resolves from the saved BiomeName.
            _Init();
            // Registered here for loaded maps and in Init for new maps. Destroy unregisters it.
            GlobleEvent.Instance.RegisterEvent(g_emGlobleEventType.OpenFog, OnOpenFog);

            Effect = new EffectMapData(Size, Size);

            Things = new ThingsData();
            Things.Init(Size, Size);
            MapRender.Instance.Init(Biomedef, Size);

            Spread = new SpreadMapData();
            Spread.Init(Size, Size);
            // Spread restores its state from the same SL_Map that GetSaveData filled.
            Spread.LoadSaveData(data);
            // Replaced by an empty dictionary when null, so the modifier methods can index it
            // without a check.
            if (GlobleModofier == null)
            {
                GlobleModofier = new Dictionary<string, int>();
            }
        }

        public List<int> GetAroundKey(int key, int r)
        {
            // Thin wrapper over GridMgr, which covers the whole world grid rather than this map's
            // own size.
            return GridMgr.Inst.GetAroundGrid(key, r);
        }

        public bool CheckKeyVaild(int key)
        {
            return GridMgr.Inst.KeyVaild(key);
        }

        public void AddAnimalCall(string name, int key)
        {
            // Stores the time of the call. Step waits until 8400 seconds have passed since the
            // latest entry before it tries to bring that animal back.
            AnimalData.Add(new MapAnimalHideData { name = name, key = key, time = World.TolSecond});
        }

        public int RandomBronGrid()
        {
            // Uniform pick from BornSpace, which must be non-empty.
            return BornSpace[World.RandomRange(0, BornSpace.Count)];
        }

        public void AddBeauty(int key, float value)
        {
            // Zero values are skipped, so the effect base is never touched for them.
            if (value == 0) return;
            Effect.AddEffectBase(key, g_emMapEffectKind.Beauty, value);
        }

        public float GetBaseBeauty(int key)
        {
            return Effect.GetEffectBase(key, g_emMapEffectKind.Beauty);
        }

        public List<int> GetActivityScope()
        {
            // LifeArea is used only once it has at least as many cells as BornSpace. For example,
            // 40 spawn cells and 25 life cells still return BornSpace. The live list is returned,
            // not a copy.
            if(LifeArea != null && LifeArea.m_lisGrids != null && LifeArea.m_lisGrids.Count >= BornSpace.Count)
            {
                return LifeArea.m_lisGrids;
            }
            return BornSpace;
        }

        public bool IsInActivityScope(int key)
        {
            // Uses the same size threshold as GetActivityScope. The LifeArea branch looks the key
            // up in m_mapLifeAreaCount instead of scanning the grid list.
            if (LifeArea != null && LifeArea.m_lisGrids != null && LifeArea.m_lisGrids.Count >= BornSpace.Count)
            {
                return m_mapLifeAreaCount.ContainsKey(key);
            }
            return BornSpace.Contains(key);
        }

        private void _Init()
        {
            // Rebuilds everything from scratch and discards any previous grids, arrays and caches.
            // _Init must therefore run before any state that depends on them is restored.
            m_arrWalkableFog = new bool[Size * Size];
            m_arrWalkable = new bool[Size * Size];
            pathTouchFog = new MapTouchCache(Size, true);
            pathTouch = new MapTouchCache(Size, false);

            // Every base cell starts with one unit at cost 1 and is marked walkable in the flat
            // array.
            Astar = new AStarUtils(Size, Size, false);
            for (int v = 0; v < Size; v++)
            {
                for (int u = 0; u < Size; u++)
                {
                    var unit = new AStarUnit();
                    unit.SetCost(1);
                    Astar.GetNode(u, v).AddUnit(unit, false);
                    // The flat key from P2Key indexes both walkability arrays, the same key that
                    // GetNode(key) and CheckDatakeyWalkAble use.
                    m_arrWalkable[GridMgr.Inst.P2Key(u, v, false)] = true;
                }
            }

            FogAstar = new AStarUtils(Size, Size, false);
            for (int v = 0; v < Size; v++)
            {
                for (int u = 0; u < Size; u++)
                {
                    var unit = new AStarUnit();
                    // With NoFog the fog grid matches the base grid: cost 1 and walkable.
                    if (GameMain.Instance.NoFog)
                    {
                        unit.SetCost(1);
                        FogAstar.GetNode(u, v).AddUnit(unit, false);
                        m_arrWalkableFog[GridMgr.Inst.P2Key(u, v, false)] = true;
                    }
                    else
                    {
                        // 1000 above the base cost. OpenFogPathNode subtracts exactly this amount
                        // when the cell is revealed, and the flat array starts the cell as not
                        // walkable.
                        unit.SetCost(1001);
                        FogAstar.GetNode(u, v).AddUnit(unit, false);
                        m_arrWalkableFog[GridMgr.Inst.P2Key(u, v, false)] = false;
                    }
                }
            }
            // Registered on every _Init call. Destroy removes it.
            EventMgr.Instance.RegisterEvent(g_emEvent.SpreadChange, OnSpreadChange);
        }

        public float GetWorldProperty(g_emMapProperty name)
        {
            float v = 0;
            // A missing entry leaves v at 0, so additive and percentage properties default to no
            // change.
            MapProperty.TryGetValue((int)name, out v);
            return v;
        }

        public void SetWorldProperty(g_emMapProperty name, float v)
        {
            MapProperty[(int)name] = v;
        }

        public void AddWorldProperty(g_emMapProperty name, float v)
        {
            // A missing property starts at v. Otherwise v is added to the stored value.
            if (MapProperty.ContainsKey((int)name))
            {
                MapProperty[(int)name]+= v;
            }
            else
            {
                MapProperty[(int)name] = v;
            }
        }
        /// <summary>
        /// 网格有效性判断 几件常用容易判断错的
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool KeyVaild(int key)
        {
            return GridMgr.Inst.KeyVaild(key);
        }


        //迷雾解决处理
        private void OnOpenFog(object[] objs)
        {
            // The first payload entry is the grid key, and only that key is passed on to open the
            // fog grid node.
            int key = (int)objs[0];
            int source = (int)objs[1];
            OpenFogPathNode(key);
        }

        public void Init(global::BiomeDef biomedef)
        {

            // Path for a new map. It builds every data layer at Size by Size itself, where
            // LoadSaveData creates only Effect, Things and Spread. It does not call _Init, so it
            // relies on grids built by the Map(int) constructor.
            GlobleEvent.Instance.RegisterEvent(g_emGlobleEventType.OpenFog, OnOpenFog);
            // Setting Biomedef stores the name, which is saved, before MapRender.Init reads the
            // definition back.
            Biomedef = biomedef;

            Effect = new EffectMapData(Size, Size);

            // Terrain, Ling and Snow are created only here. A loaded map gets them from the saved
            // fields and finishes them in AfterLoad.
            Terrain = new TerrainData();
            Terrain.Init(Size, Size);

            Things = new ThingsData();
            Things.Init(Size, Size);

            Ling = new LingMapData();
            Ling.Init(Size, Size);

            Snow = new SnowData();
            Snow.Init(Size, Size);

            Spread = new SpreadMapData();
            Spread.Init(Size, Size);
            MapRender.Instance.Init(Biomedef, Size);
        }

        private void OnSpreadChange(Thing t, object[] objs)
        {
            // Payload order is kind, key, value. Only fire with a positive value inside the
            // activity scope is handled.
            g_emSpreadKind kind = (g_emSpreadKind)objs[0];
            int key = (int)objs[1];
            int value = (int)objs[2];
            if (kind == g_emSpreadKind.Fire && value > 0 && IsInActivityScope(key))
            {
                // Queues a single OutFire command on the cell. A value above 1 also posts message
                // 34 at that key.
                CommandMgr.Instance.AddSingleCMD("OutFire", key);
                if (value > 1)
                {
                    MsgMgr.Instance.AddMsg(34, null, null, key, true, true);
                }
            }
        }

        public void AddLifeArea(int key, bool room = false)
        {
            // Reference counted: a repeated add on the same key only raises the count. The fog is
            // lit only on the first add, only for rooms, and never while loading.
            if (!m_mapLifeAreaCount.ContainsKey(key))
            {
                m_mapLifeAreaCount[key] = 1;
                if (room && !WorldMgr.Instance.IsLoading)
                {
                    GridMgr.Inst.Key2P(key, out int x, out int y);
                    MapRender.Instance.Fog.Lightfog(x, y);
                }
            }
            else
            {
                m_mapLifeAreaCount[key]++;
            }

            // The very first cell creates the area. Later calls, including repeats of a known key,
            // add the cell to it again.
            if (LifeArea == null)
            {
                LifeArea = AreaMgr.Instance.CreateArea("Life", key, this);
            }
            else
            {
                LifeArea.AddGrid(key);
            }
        }

        public void RemoveLifeArea(int key, bool room = false)
        {
            // Expects an earlier AddLifeArea for this key. The cell leaves LifeArea only when its
            // count reaches 0, so a cell added twice and removed once stays. The fog unlight here
            // does not check IsLoading.
            m_mapLifeAreaCount[key]--;
            if (m_mapLifeAreaCount[key] == 0)
            {
                LifeArea.RemoveGrid(key);
                m_mapLifeAreaCount.Remove(key);
                if (room)
                {
                    GridMgr.Inst.Key2P(key, out int x, out int y);
                    MapRender.Instance.Fog.UnLightfog(x, y);
                }
            }
        }
        /// <summary>
        /// 全部加载完毕
        /// </summary>
        public void AfterInit()
        {

        }

        public bool CheckDropWater(int key)
        {
            // Reads the fog grid cost unless NoFog is set, and accepts costs up to 101. A cell
            // still carrying the 1000 fog penalty (cost 1001) therefore fails.
            if (!GridMgr.Inst.KeyVaild(key)) return false;
            return GetNodeWalkCost(key, true) <= 101;
        }

        /// <summary>
        /// 地图加载完毕后
        /// </summary>
        public void AfterLoad()
        {
            // Finishes the layers that LoadSaveData did not rebuild: Snow is initialised at the
            // map size, and Terrain and Ling run their own after-load steps.
            Snow.LoadInit(Size, Size);
            Terrain.AfterLoad();
            Ling.AfterLoad();
            // Effect was recreated empty in LoadSaveData, so the permanent fertility boosts are
            // added back from the saved totals.
            if (FertilityAddtion != null)
            {
                foreach (var item in FertilityAddtion)
                {
                    Effect.AddEffect(item.Key, g_emMapEffectKind.Fertility, item.Value);
                }
            }

            // With NoFog every fog cell gets a cost-1 unit and is marked walkable, so fog pathing
            // matches the base grid.
            if (GameMain.Instance.NoFog)
            {
                for (int v = 0; v < Size; v++)
                {
                    for (int u = 0; u < Size; u++)
                    {
                        var unit = new AStarUnit();
                        unit.SetCost(1);
                        FogAstar.GetNode(u, v).AddUnit(unit, false);
                        m_arrWalkableFog[GridMgr.Inst.P2Key(u, v, false)] = true;
                    }
                }
            }

            // Cached reachability was built before the fog changes above, so it is cleared.
            pathTouchFog.Clear();

        }

        public void Step(float dt)
        {
            // Both caches are ticked only when present, because a map built with the parameterless
            // constructor has none until _Init runs.
            if (pathTouch != null)
                pathTouch.Step(dt);
            if (pathTouchFog != null)
                pathTouchFog.Step(dt);
            // Spreads Ling updates across frames. For example, a GridCount of 40000 gives
            // ceil(40000 / 16 / 30) = ceil(83.33) = 84 cells per call.
            int lqperframe = (int)Mathf.Ceil(GridMgr.Inst.GridCount / 16f / 30f);
            Ling.UpdateLQ(dt, lqperframe);
            Snow.Step(dt);
            Spread.Step(dt);
            // A 0.1% chance per step, outside winter, to bring back the most recently called
            // animal.
            if (AnimalData.Count > 0 && World.RandomRate(0.001f) && World.Weather.GetSeason() != g_emSeason.Winter)
            {
                var data = AnimalData[AnimalData.Count - 1];
                // Waits until 8400 seconds have passed since that entry was recorded.
                if (World.Instance.TolSecond - data.time > 8400f)
                {
                    var tkey = GetRandomSideKey((g_emThingDir)World.RandomRange(1,5));
                    // Searches radius 5 around a random edge cell. The first cell with a base-grid
                    // path to the recorded key spawns the animal as an enemy with BornGrid set to
                    // that key, removes the entry and stops the search by returning false.
                    GridMgr.Inst.DoAroundKey(tkey, 5, (index, key) => 
                    {
                        if(CheckPath(key, data.key, g_emPathEndMode.OnPos, false, false) > 0)
                        {
                            ThingMgr.Instance.AddNpc(data.name, key, this, g_emFightCamp.Enemy).BornGrid = data.key;
                            AnimalData.RemoveAt(AnimalData.Count - 1);
                            return false;
                        }
                        return true;
                    });
                }
            }

            // Due entries are collected in lisremove and removed after the loop, because removing
            // from a List while a foreach walks it throws.
            foreach (var d in DelayJoiners)
            {
                if (World.TolSecond >= d.Trigger)
                {
                    if (!d.Enemy)
                    {
                        // Friendly entries trigger game event 10005 and arrive through AddJoiner
                        // with event id 0 and the stored FB additions.
                        GameEventMgr.Instance.TriggerEvent(10005);
                        AddJoiner(d.Race, d.Count, d.Level, 0, d.FB);
                    }
                    else    //敌人移动到活动范围内 这玩意会自动攻击
                    {
                        // Enemy entries trigger game event 10017, and each of the Count enemies is
                        // called separately at a random edge.
                        GameEventMgr.Instance.TriggerEvent(10017);
                        for (int i = 0; i < d.Count; i++)
                        {
                            AddEnemyAtSide(d.Race, (g_emThingDir)World.RandomRange(1, 5), d.Level, d.Rich, 0, d.AtkTime);

                        }
                    }
                    lisremove.Add(d);
                }    
            }
            foreach (var removed in lisremove)
            {
                DelayJoiners.Remove(removed);
            }
            // Cleared after every Step, so the reused list is empty when the next call starts.
            lisremove.Clear();
        }

        /// <summary>
        /// Reused scratch list for Step, so no list is allocated each frame.
        /// </summary>
        List<AddJoinerData> lisremove = new List<AddJoinerData>();
        public void Draw()
        {
            // Configures the fog renderer for a Size by Size map centred on the origin. The offset
            // is Size / 2 − 0.5, so Size 200 gives 99.5 on both axes.
            MapRender.Instance.Fog.bSendMessage = true;
            MapRender.Instance.Fog.mapSize = Size;
            MapRender.Instance.Fog.mapResolution = new FoW.Vector2i(Size, Size);
            MapRender.Instance.Fog.mapOffset = new Vector2(Size * 0.5f - 0.5f, Size * 0.5f - 0.5f);
            MapRender.Instance.Fog.Reinitialize();
            // Fog timing follows world time in seconds, not real time.
            MapRender.Instance.Fog.FuncGetTime = () => { return World.TolSecond; };
            MapRender.Instance.Fog.FreezeTime = 1800f;
            // The fog component starts disabled. The terrain is drawn next, and then the spawn
            // cells are unfogged.
            MapRender.Instance.Fog.enabled = false;
            MapRender.Instance.DrawTerrain(this, Terrain);
            //暂时有雾的时候 将出生点的雾开了
            foreach (var item in BornSpace)
            {
                // Every spawn cell is unfogged so the starting area is visible from the start.
                GridMgr.Inst.Key2P(item, out int x, out int y);
                MapRender.Instance.Fog.Unfog(x, y);
            }
        }

        public void ClearDraw()
        {

        }

        public void Render(float dt)
        {

        }

        public void Destroy()
        {
            // Removes both handlers that Init or LoadSaveData and _Init registered, after Snow
            // releases its own resources.
            Snow.Destroy();
            GlobleEvent.Instance.RemoveEvent(g_emGlobleEventType.OpenFog, OnOpenFog);
            EventMgr.Instance.RemoveEvent(g_emEvent.SpreadChange, OnSpreadChange);
        }
        #endregion

        #region Object Get Fun 网格资源方面相关

        /// <summary>
        /// 找寻可用 小的Key 之前区域的 节点网格
        /// </summary>
        /// <param name="key"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public int GetFreeKey(int key, int r, bool noself = false)
        {
            // Delegates the search to ThingsData. noself excludes the key itself.
            return Things.GetFreeGird(key, r, noself);
        }

        #endregion

        #region PathFind 路径方面相关

        /// <summary>
        /// 打开迷雾对于路径寻找的影响
        /// </summary>
        /// <param name="key"></param>
        public void OpenFogPathNode(int key)
        {
            // Invalid keys are ignored. UserData marks cells that were already opened, so the 1000
            // penalty is subtracted only once per cell.
            if (!GridMgr.Inst.KeyVaild(key)) return;
            try
            {
                var node = FogAstar.GetNode(key);
                if (node.UserData == false)
                {
                    node.UserData = true;
                    var unit = node.GetUnit(0);
                    var oldw = node.walkable;
                    // For example, an untouched fog cell at 1001 becomes 1, and a cell that
                    // AddNodeWalkCost had raised to 1031 becomes 31, matching its base cost.
                    unit.SetCost(unit.Cost - 1000);
                    node.AddUnit(unit, true);

                    m_arrWalkableFog[key] = node.walkable;

                    // The cache is cleared only when walkability actually changed, because cached
                    // reachability stays valid otherwise.
                    if (node.walkable != oldw)
                    {
                        pathTouchFog.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with the key and not rethrown, so a bad cell does not
                // interrupt event handling.
                KLog.Err(key +"\n"+e.ToString());
            }

        }
        public int GetNodeWalkCost(int key, bool isfog=false)
        {
            // Reads unit 0 of the node. The fog grid is used only when isfog is set and fog is on.
            if (isfog && !GameMain.Instance.NoFog)
                return FogAstar.GetNode(key).GetUnit(0).Cost;
            else
                return Astar.GetNode(key).GetUnit(0).Cost;
        }
        public void AddNodeWalkCost(int key, int value)
        {
            // Applies the same delta to both grids, so a fog cell's cost stays its base cost plus
            // any fog penalty not yet removed.
            var node = Astar.GetNode(key);
            var oldw = node.walkable;
            var unit = node.GetUnit(0);
            unit.SetCost(unit.Cost + value);
            node.AddUnit(unit, true);
            // Each grid updates its own flat walkability array and clears its own cache only when
            // that grid's walkable flag flipped.
            m_arrWalkable[key] = node.walkable;
            if (node.walkable != oldw && pathTouch != null)
            {
                pathTouch.Clear();
            }

            // The PathObs tile is set to 8 when the base cost reaches 30 or more, and to 0
            // otherwise.
            if (unit.Cost >= 30)
            {
                MapRender.Instance.SetTileData(g_emTileMapType.PathObs, key, 0, 8);
            }
            else
            {
                MapRender.Instance.SetTileData(g_emTileMapType.PathObs, key, 0, 0);
            }

            node = FogAstar.GetNode(key);
            oldw = node.walkable;
            unit = node.GetUnit(0);
            unit.SetCost(unit.Cost + value);
            node.AddUnit(unit, true);
            m_arrWalkableFog[key] = node.walkable;
            if (node.walkable != oldw && pathTouchFog != null)
            {
                pathTouchFog.Clear();
            }
        }
        /// <summary>
        /// 零散的新建寻路调用 方便自己
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="tkey"></param>
        /// <returns></returns>
        public List<int> PathFind(Npc npc, int tkey,  bool justtouch = false, bool fogpath = false, Func<int, int, bool> StopFun = null, bool floyd=false)
        {
            // Uses the NPC's key, and passes free as true when the NPC has FLAG_FREEPATH, which
            // selects FindGridPath.
            return PathFind(npc.Key, tkey, justtouch, fogpath, StopFun, floyd, npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_FREEPATH));
        }

        public List<int> PathFind(int okey, int tkey, bool justtouch = false, bool fogpath = false, Func<int, int, bool> StopFun = null, bool floyd = false, bool free=false)
        {
            // With NoFog the fog grid is never used, whatever the caller asked for.
            if (GameMain.Instance.NoFog)
            {
                fogpath = false;
            }
            // A justtouch query is answered from the reachability cache without a search: the
            // shared pathtouhrs for reachable, null otherwise. If the matching cache is null, the
            // query falls through to a full FindGridPath search.
            if (justtouch)
            {
                if (fogpath)
                {
                    if (pathTouchFog != null)
                    {
                        if (pathTouchFog.CheckPathable(okey,tkey))
                        {
                            return pathtouhrs;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    if (pathTouch != null)
                    {
                        if (pathTouch.CheckPathable(okey, tkey))
                        {
                            return pathtouhrs;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            var finder = Astar;
            if (fogpath) finder = FogAstar;


            var oldnode = finder.GetNode(okey);
            var newnode = finder.GetNode(tkey);
            // Missing or unwalkable endpoints return null at once, before any search.
            if (oldnode == null || newnode == null)
            {
                return null;
            }
            if (!oldnode.walkable || !newnode.walkable)
            {
                return null;
            }
            List<int> rs;
            // Normal walkers use FindGridPathEx, smoothed by FloydFix when floyd is set and the
            // world is not loading. Free walkers and justtouch fall-throughs use FindGridPath.
            if (!free && !justtouch)
            {
                rs = finder.FindGridPathEx(oldnode, newnode, justtouch, StopFun);
                if (!justtouch && floyd && !WorldMgr.Instance.IsLoading)
                {
                    rs = FloydFix.Floyd(rs, finder);
                }
            }
            else
            {
                rs = finder.FindGridPath(oldnode, newnode, justtouch, StopFun);
            }

            return rs;
        }

        public int CheckKeyLinkCount(int key)
        {
            // Link count of the base grid node. CheckPath treats a target with 0 links as
            // unreachable.
            return Astar.GetNode(key).links.Count;
        }

        public int CheckPath(Thing t, int tkey, g_emPathEndMode mode = g_emPathEndMode.OnPos, bool nearest = true, bool fogpath = true)
        {
            // NPCs go to the overload that handles flying and buildings. Other things path from
            // their own key.
            if (t.ThingType == g_emThingType.Npc)
            {
                return CheckPath((Npc)t, tkey, mode, nearest, fogpath);
            }
            else
            {
                return CheckPath(t.Key, tkey, mode, nearest, fogpath);
            }

        }
        /// <summary>
        /// 全局判断可否寻路，如果不行返回0
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="tkey"></param>
        /// <param name="mode"></param>
        /// <param name="nearest"></param>
        /// <returns></returns>
        public int CheckPath(Npc npc, int tkey, g_emPathEndMode mode = g_emPathEndMode.OnPos, bool nearest = true, bool fogpath = true)
        {
            // Fog is ignored entirely when NoFog is set.
            if (GameMain.Instance.NoFog)
            {
                fogpath = false;
            }
            // Fliers outside a room skip pathfinding and need only a walkable target, which is
            // returned as the result.
            if (npc.CanFly && npc.AtRoom == null)
            {
                if (CheckGridWalkAble(tkey, fogpath))
                {
                    return tkey;
                }
                else
                {
                    return 0;
                }
            }
            else if (npc.InBuilding != null)
            {
                // An NPC inside a building paths from LastWalkable instead of its current key.
                return CheckPath(npc.LastWalkable, tkey, mode, nearest, fogpath);
            }

            return CheckPath(npc.Key, tkey, mode, nearest, fogpath);
        }

        /// <summary>
        /// Scratch list shared by CheckPath calls, so no list is allocated per query.
        /// </summary>
        List<int> arounds = new List<int>();
        /// <summary>
        /// 全局判断可否寻路，如果不行返回0
        /// </summary>
        /// <param name="okey"></param>
        /// <param name="tkey"></param>
        /// <param name="mode"></param>
        /// <param name="nearest"></param>
        /// <returns></returns>
        public int CheckPath(int okey, int tkey, g_emPathEndMode mode = g_emPathEndMode.OnPos, bool nearest = true, bool fogpath = true)
        {
            // Returns the key to stand on, or 0 for failure. This also means key 0 can never be
            // reported as a result.
            if (GameMain.Instance.NoFog)
            {
                fogpath = false;
            }

            if (!GridMgr.Inst.KeyVaild(tkey) || !GridMgr.Inst.KeyVaild(okey))
            {
                return 0;
            }

            // A start equal to the target is returned before any node or mode checks.
            if (okey == tkey)
            {
                return okey;
            }

            arounds.Clear();

            var finder = Astar;
            if (fogpath)
            {
                finder = FogAstar;
            }

            // OnPos requires the target node to exist, be walkable and have at least one link,
            // then asks PathFind with justtouch. It returns tkey or 0.
            if (mode == g_emPathEndMode.OnPos)
            {
                var node = finder.GetNode(tkey);
                if (node == null || node.links.Count == 0 || !node.walkable)
                {
                    return 0;
                }

                var rs = PathFind(okey, tkey, true, fogpath);
                if (rs != null)
                {
                    return tkey;
                }
                return 0;
            }
            else if (mode == g_emPathEndMode.Touch || mode == g_emPathEndMode.TouchOnly || mode == g_emPathEndMode.AroundTouchOnly)
            {
                float mindis = Int64.MaxValue;
                int rkey = 0;
                // First pass covers the four orthogonal neighbours, with the target itself added
                // only for Touch. TouchOnly skips the target, and AroundTouchOnly skips this pass.
                if (mode != g_emPathEndMode.AroundTouchOnly)
                {
                    arounds.AddRange(GridMgr.Inst.GetFourWay(tkey));
                    if (mode == g_emPathEndMode.Touch)
                    {
                        arounds.Add(tkey);
                    }
                    for (int i = 0; i < arounds.Count; i++)
                    {

                        if (mode == g_emPathEndMode.TouchOnly && arounds[i] == tkey) continue;
                        var rs = PathFind(okey, arounds[i], true, fogpath);
                        if (rs != null)
                        {
                            // With nearest off, or when the start already stands on the candidate,
                            // the first reachable candidate is returned without scoring.
                            if (!nearest || arounds[i] == okey)
                            {
                                return arounds[i];
                            }
                            // Score is squared distance plus base-grid walk cost, times MoveLock +
                            // 1. For example, distance 9, cost 1 and MoveLock 1 give (9 + 1) × 2 =
                            // 20, which loses to distance 16, cost 1 and no lock (17).
                            var dis = GridMgr.Inst.sqrDistance(okey, arounds[i]);
                            dis += GetNodeWalkCost(arounds[i]);
                            dis *= (int)Effect.GetEffect(arounds[i], g_emMapEffectKind.MoveLock) + 1;
                            if (dis < mindis)
                            {
                                rkey = arounds[i];
                                mindis = dis;
                            }
                        }

                    }
                }
                // Second pass only when nothing was found so far. It scores GetSideNeighbor cells
                // the same way, excluding the target for TouchOnly and AroundTouchOnly.
                if (rkey == 0)
                {
                    arounds = GridMgr.Inst.GetSideNeighbor(tkey);
                    for (int i = 0; i < arounds.Count; i++)
                    {
                        if ((mode == g_emPathEndMode.TouchOnly || mode == g_emPathEndMode.AroundTouchOnly) && arounds[i] == tkey) continue;  
                        var rs = PathFind(okey, arounds[i], true, fogpath);
                        if (rs != null)
                        {
                            if (!nearest || arounds[i] == okey)
                            {
                                return arounds[i];
                            }
                            var dis = GridMgr.Inst.sqrDistance(okey, arounds[i]);
                            dis += GetNodeWalkCost(arounds[i]);
                            dis *= (int)Effect.GetEffect(arounds[i], g_emMapEffectKind.MoveLock) + 1;
                            if (dis < mindis)
                            {
                                rkey = arounds[i];
                                mindis = dis;
                            }
                        }
                    }
                }

                if (rkey == 0 && mode == g_emPathEndMode.TouchOnly && mode == g_emPathEndMode.AroundTouchOnly)
                {
                    var rs = PathFind(okey, tkey, true, fogpath);
                    if (rs != null)
                    {
                        rkey = tkey;
                    }
                }

                // Best-scoring reachable cell, or 0 when none qualified.
                return rkey;
            }

            return 0;
        }

        /// <summary>
        /// 判断某个Grid是不是可行走【两个都是】
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool CheckGridWalkAble(int key, bool fogpath = false)
        {
            // With NoFog the base grid answers even for fog queries.
            if (GameMain.Instance.NoFog)
            {
                fogpath = false;
            }
            var finder = Astar;
            if (fogpath)
            {
                finder = FogAstar;
            }
            var node = finder.GetNode(key);
            // A null node counts as not walkable.
            if (node == null) return false;
            return node.walkable;
        }
        /// <summary>
        /// 判断某个Grid是不是可行走【两个都是】
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool CheckDatakeyWalkAbleFog(int key)
        {
            // Direct array read with no key validation, so the key must be a valid index into the
            // Size by Size array.
            return m_arrWalkableFog[key];
        }


        /// <summary>
        /// 判断某个Grid是不是可行走【两个都是】
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool CheckDatakeyWalkAble(int key)
        {
            // Direct array read with no key validation, so the key must be a valid index into the
            // Size by Size array.
            return m_arrWalkable[key];
        }

        /// <summary>
        /// 获取物体旁边的格子中是否存在可以走到的点位 不能行走的物体
        /// </summary>
        /// <param name="okey"></param>
        /// <param name="tkey"></param>
        /// <returns></returns>
        public int GetWalkAbleTouchGrid(int okey, int tkey, bool fogfind=true)
        {
            // Scans radius 5 around tkey, excluding tkey itself, for walkable cells reachable from
            // okey. The first reachable cell without MoveLock ends the scan at once. Otherwise the
            // lowest score wins, scored as in CheckPath. Returns 0 when no cell qualifies.
            float mindis = Int64.MaxValue;
            int rs=0;
            GridMgr.Inst.DoAroundKey(tkey, 5, (index, key) => 
            {
                if ( key == tkey || !GridMgr.Inst.KeyVaild(key)) return true;
                if (!CheckGridWalkAble(key)) return true;
                var n = CheckPath(okey, key, g_emPathEndMode.OnPos, false, fogfind);
                if (n <= 0) return true;
                var dis = GridMgr.Inst.sqrDistance(okey, key);
                dis += GetNodeWalkCost(key);
                var effect = Effect.GetEffect(key, g_emMapEffectKind.MoveLock);
                if (effect == 0) 
                {
                    rs = key;
                    return false;
                }
                dis *= (int)effect + 1;
                if (dis < mindis)
                {
                    rs = key;
                    mindis = dis;
                }
                return true;
            });

            return rs;

        }
        #endregion

        #region 范围内存在格子方面相关

        public int GetWalkableAround(int okey, int r = 3, bool noself=false, int br=0, System.Func<int, bool> Con = null)
        {
            // A walkable start cell is returned at once unless noself is set.
            if (!noself && CheckGridWalkAble(okey)) { return okey; };
            // br skips inner indices of the search. For example, br 1 and r 3 give begin = 3 × 3 −
            // 1 = 8, so the first 8 indices are skipped and the radius grows to 4. An r of 0 is
            // left as is.
            int begin = (2 * br + 1) * (2 * br + 1) - 1;
            if (r != 0)
            {
                r += br;
            }
            var rs = 0;
            GridMgr.Inst.DoAroundKey(okey, r, (i, node) =>
            {
                if (i< begin ) return true;
                if (noself && node == okey) return true;
                if (Con!=null && !Con(node)) return true;
                if (CheckGridWalkAble(node))
                {
                    // A candidate must also reach a random cell from WalkAbleCache on the base
                    // grid. If the cache is empty, any walkable cell passes. Returns 0 when
                    // nothing fits.
                    if (WalkAbleCache == null || WalkAbleCache.Count==0 || CheckPath(node, WalkAbleCache[World.RandomRange(0, WalkAbleCache.Count)], g_emPathEndMode.OnPos, false, false) > 0)
                    {
                        rs = node;
                        return false;
                    }
                }
                return true;
            });

            return rs;
        }

        #endregion

        #region 可获取的地图相关属性

        public float GetGlobleTemperature()
        {
            float rs = World.Weather.GetBaseTemperature();
            // TempAddV can lower a positive base temperature only to 0. For example, base 5 with
            // −8 gives 0, while base −3 with −8 gives −11.
            var b = rs > 0;
            rs += GetWorldProperty(g_emMapProperty.TempAddV);
            if (b)
            {
                rs = Mathf.Max(0, rs);
            }
            return rs;
        }

        public float GetTemperature(int key)
        {
            // Cells inside a room return the room's own temperature, skipping every adjustment
            // below.
            var area = AreaMgr.Instance.CheckArea(key, "Room") as AreaRoom;
            if (area != null)
            {
                return area.Temperature;
            }
            float rs = Effect.GetEffect(key, g_emMapEffectKind.Tempture, World.Weather.GetBaseTemperature());

            // Water cells warm by 1.5 when DayHour is above 14 and below 23, and cool by 1.5 when
            // DayHour is above 5 up to 14. Cooling stops at 0 when the value starts positive, and
            // other hours get no change.
            if (Terrain.GetTerrain(key).IsWater)
            {
                if (World.DayHour > 14 && World.DayHour < 23)
                {
                    rs += 1.5f;
                }
                else if (World.DayHour < 23 && World.DayHour > 5)
                {
                    if (rs > 0)
                        rs = Mathf.Max(0, rs - 1.5f);
                    else
                        rs -= 1.5f;
                }
            }
            // Same rule as the global temperature, decided on the value after the water change.
            // For example, 1 at hour 10 on water becomes 0, which is not positive, so a TempAddV
            // of −3 then gives −3. The result is floored at −273.
            var b = rs > 0;
            rs += GetWorldProperty(g_emMapProperty.TempAddV);
            if (b)
            {
                rs = Mathf.Max(0, rs);
            }
            rs = Mathf.Max(-273, rs);
            return rs;
        }

        public int GetRandomHotPoint()
        {
            // Returns 0 when no hot points exist.
            if (HotFreePoints.Count == 0 ) return 0;
            return HotFreePoints[World.RandomRange(0, HotFreePoints.Count)];
        }

        public bool IsHotPoint( int key)
        {
            return HotFreePoints.Contains(key);
        }

        public void AddHotFreePoint( int key)
        {
            // Appends even when the key is already present.
            HotFreePoints.Add( key);
        }

        public void RemoveHotFreePoint( int key)
        {
            // Removes every copy of the key.
            HotFreePoints.RemoveAll(v => v == key);
        }

        #endregion

        #region Random Events
        /// <summary>
        /// 按照战力召唤
        /// </summary>
        /// <param name="race"></param>
        /// <param name="powerlevel"></param>
        /// <param name="lable"></param>
        /// <returns></returns>
        public  List<Npc> CallEnemies(string race, int powerlevel, g_emNpcRichLable lable, bool makerelation = true,int pp=0)
        {
            // Clamps powerlevel to a valid row. Columns as used here: 0 and 1 bound the random
            // power budget, 2 is the top grade tried, 3 caps how many NPCs get extra treatment, 4
            // bounds plevel, 5 is divided by 100 for CallNpc, and 6 scales Ling maximum by age.
            powerlevel = Mathf.Clamp(powerlevel, 0, GameDefine.mapPowerLevel2Data.Count - 1);
            var data = GameDefine.mapPowerLevel2Data[powerlevel];
            var power = World.RandomRange(data[0], data[1]);
            // A positive pp replaces the random budget.
            if(pp>0)
            {
                power = pp; 
            }
            // Lowest grade still worth spending on: two below the top, but not below 0. For
            // example, a top grade of 3 gives a minp of 1.
            var minp = Mathf.Max(0, data[2] - 2);
            List<Npc> rs = new List<Npc>();
            var grade3c = data[3];
            if (grade3c > 0)
            {
                grade3c = World.RandomRange(1, grade3c + 1);
            }
            // Spends the budget. Each NPC takes the highest grade whose power fits the remaining
            // budget, and a 30% chance picks a random grade from minp up instead. The loop ends
            // when the budget falls below the cost of grade minp.
            while (power >= GameDefine.GetNpcGongPower(minp))
            {
                var bp = data[2];
                while (GameDefine.GetNpcGongPower(bp) > power) bp--;
                if (bp > 0 && World.RandomRate(0.3f))
                {
                    bp = World.RandomRange(minp, bp + 1);
                }

                power -= GameDefine.GetNpcGongPower(bp);

                int plevel = 0;
                var add = false;
                // Up to grade3c NPCs of grade 1 or more get a random plevel and the column 5
                // fraction.
                if (grade3c > 0 && bp >= 1)
                {
                    grade3c--;
                    if (data[4] > 0)
                        plevel = World.RandomRange(1, data[4]);
                    add = true;
                }

                var npc = ThingMgr.Instance.CallNpc(race, lable, bp, plevel, add ? data[5]/100f: 0 );
                npc.PropertyMgr.MoodData.RemoveMoodByGroup("BecomeDisciple");
                // Adds a random age of up to two thirds of the remaining lifespan minus one. For
                // example, MaxAge 100 and Age 40 allow up to 59 / 3 × 2 ≈ 39.3.
                if (npc.MaxAge - npc.Age - 1f > 0f)
                {
                    npc.PropertyMgr.AddAge(World.RandomRange(0f, ((npc.MaxAge - npc.Age - 1f) / 3f * 2f)));
                }

                // For the treated NPCs, the Ling maximum grows by age times column 6. Current Ling
                // is then reset to 75–100% of the maximum, scaled by the current driver's
                // ThunderAddion.
                if(bp >0 && data[6]>0 && add)
                {
                    npc.PropertyMgr.ModifierProperty("NpcLingMaxValue", 0, 0, npc.Age * data[6], 0f);
                    npc.AddLing(-npc.LingV);
                    npc.AddLing(npc.MaxLing * World.RandomRange(0.75f, 1) * (1 + GameEventMgr.Instance.GetCurDriver().ThunderAddion));
                }

                rs.Add(npc);
            }
            // For Wisdom races each spawned NPC gets relations within the group.
            if (makerelation && NpcMgr.Instance.GetRaceDef(race).RaceType == g_emNpcRaceType.Wisdom)
            {
                var ns = rs.ToArray();
                for (int i = 0; i < ns.Length; i++)
                {
                    NpcRandomMechine.MakeRelation(i, ns, false);
                }
            }

            return rs;
        }

        public int GetRandomSideKey(g_emThingDir dir)
        {
            var rs = 0;
            var ncount = GridMgr.Inst.Size;
            // Chooses an edge position between 30% and 60% of GridMgr's size. For example, size
            // 200 gives a random value from World.RandomRange(60, 120).
            var n = World.RandomRange((int)(ncount * 0.3f), (int)(ncount * 0.6f));
            if (dir == g_emThingDir.None)
            {
                // None is replaced by a random direction. Values outside the four handled cases
                // leave the result at 0.
                dir = (g_emThingDir)World.RandomRange(1, 5);
            }
            switch (dir)
            {
                case g_emThingDir.Up: rs = GridMgr.Inst.P2Key(n, ncount - 1, false); break;
                case g_emThingDir.Right: rs = GridMgr.Inst.P2Key(ncount - 1, n, false); break;
                case g_emThingDir.Down: rs = GridMgr.Inst.P2Key(n, 0, false); break;
                case g_emThingDir.Left: rs = GridMgr.Inst.P2Key(0, n, false); break;
            }

            return rs;
        }
        
        /// <summary>
        /// 添加人
        /// </summary>
        /// <param name="race"></param>
        /// <param name="count"></param>
        /// <param name="bnt"></param>
        /// <param name="helptype"></param>
        public void AddWalker(string race, int count, string bnt, int helptype=1, int eventid=0,string addparam=null,int glevel=0)
        {
            // Does nothing unless at least one active player NPC exists.
            List<Npc> plys = Things.GetPlayerActiveNpcs();
            if (plys == null || plys.Count == 0)
            {
                return;
            }
            var targetkey = plys[0].Key;
            for (int i = 0; i < count; i++)
            {
                Npc npc = null;
                // A 0.1% chance reuses reincarnation data for sex and names. Otherwise, or when no
                // data is returned, a plain random NPC of the race is made.
                if (World.RandomRate(0.001f))
                {
                    var reinfo = NpcMgr.Instance.RandomReincarnateData(true);
                    if (reinfo != null)
                    {
                        npc = NpcRandomMechine.RandomNpc(race, reinfo.Sex, 0, null, reinfo.LastName, reinfo.FristName, true);
                    }
                }
                if (npc == null)
                    npc = NpcRandomMechine.RandomNpc(race);
                var side = GetRandomSideKey((g_emThingDir)World.RandomRange(1, 5));
                ThingMgr.Instance.EquptNpc(npc, glevel,
                    (g_emNpcRichLable)World.RandomRange(helptype!=11?0:4, 5));
                npc.ChangeRank(g_emNpcRank.Joiner, true);
                // Placed on the first walkable cell near a random edge. If none is found the NPC
                // is never added, and the AtG check at the end removes it.
                var tgrid = GetWalkableAround(side, 5);
                if (tgrid > 0)
                {
                    NpcMgr.Instance.AddNpc(npc, tgrid, this, g_emFightCamp.Friend);
                }
                npc.AddSpecialFlag(g_emNpcSpecailFlag.WaitHelping);
                npc.JobEngine.BeginJob(JobMgr.Instance.CreateJob("JobWaitHelp", null, helptype, bnt, eventid));
                // Lowers food, water and rest by random amounts.
                npc.Needs.AddNeedValue(g_emNeedType.Food, World.RandomRange(-40f, 0f));
                npc.Needs.AddNeedValue(g_emNeedType.Water, World.RandomRange(-20f, 0f));
                npc.Needs.AddNeedValue(g_emNeedType.Rest, World.RandomRange(-50f, 0f));
                // "RandomDamage" applies 1 to 3 hits using the attack damage of a random weapon
                // definition.
                if (addparam == "RandomDamage")
                {
                    var itemname = ThingMgr.Instance.RandomItemDefname(g_emItemLable.Weapon, 0, 12);
                    ThingDef def = ThingMgr.Instance.GetDef(g_emThingType.Item, itemname);
                    if (def != null)
                    {
                        int v = World.RandomRange(1, 4);
                        for (int k = 0; k < v; k++)
                        {
                           GameDefine.RandomDamage(npc, def.Item.Equip.AtkDamage, 0.5f, def.ThingName);
                        }
                    }
                }

                // An NPC that fails the AtG check is removed. Otherwise any reincarnation link is
                // recorded with the world.
                if (!npc.AtG)
                {
                    //被限制了
                    ThingMgr.Instance.RemoveThing(npc);
                }
                else if (npc.Reaincarnate > 0)
                {
                    World.AddReincarnateSee(npc.Reaincarnate);
                }
            }
            
        }
        /// <summary>
        /// 添加慕名而来的加入者
        /// </summary>
        /// <param name="race"></param>
        /// <param name="count"></param>
        /// <param name="level"></param>
        /// <param name="eventid"></param>
        /// <param name="fb"></param>
        public void AddJoiner(string race, int count, int level, int eventid = 0, float[] fb=null)
        {
            // Candidates come from RandomBestNpcs. Each goes to its own random edge.
            List<Npc> npcs = NpcRandomMechine.RandomBestNpcs(race, count, level);
            foreach (var npc in npcs)
            {
                var side = GetRandomSideKey((g_emThingDir)World.RandomRange(1, 5));
                npc.ChangeRank(g_emNpcRank.Joiner, true);
                ThingMgr.Instance.EquptNpc(npc, 0,
                    (g_emNpcRichLable)World.RandomRange(0, Mathf.Clamp(level/2,0,5)));
                var tgrid = GetWalkableAround(side, 5);
                if (tgrid > 0)
                {
                    NpcMgr.Instance.AddNpc(npc, tgrid, this, g_emFightCamp.Friend);
                }
                // Each non-zero fb entry is added to the base property whose enum value equals its
                // index.
                if (fb != null)
                {
                    for (int i = 0; i < fb.Length; i++)
                    {
                        if (fb[i] != 0)
                        {
                            npc.PropertyMgr.BaseData.AddAddion((g_emNpcBasePropertyType)i, fb[i]);
                        }
                    }
                }
                npc.AddSpecialFlag(g_emNpcSpecailFlag.WaitHelping);
                npc.JobEngine.BeginJob(JobMgr.Instance.CreateJob("JobWaitHelp", null, 2, "慕名而来", eventid));
            }
            // 30% chance of relations. The combined list puts the new joiners after the active
            // player NPCs, and the last index is passed to MakeRelation.
            if (World.RandomRate(0.3f))
            {
                List<Npc> ns = new List<Npc>(Things.GetPlayerActiveNpcs());
                ns.AddRange(npcs);
                NpcRandomMechine.MakeRelation(ns.Count - 1, ns.ToArray(), false);
            }
            // Joiners that fail the AtG check, for example because no walkable edge cell was
            // found, are removed. The others record any reincarnation link.
            foreach (var npc in npcs)
            {
                if (!npc.AtG)
                {
                    //被限制了
                    ThingMgr.Instance.RemoveThing(npc);
                }
                else if (npc.Reaincarnate > 0)
                {
                    World.AddReincarnateSee(npc.Reaincarnate);
                }
            }

        }

        /// <summary>
        /// 战力召唤来袭 指定边界点
        /// </summary>
        /// <param name="race"></param>
        /// <param name="powerlevel"></param>
        /// <param name="dir"></param>
        /// <param name="lable"></param>
        /// <returns></returns>
        public bool AddEnemyAtSide(string race, g_emThingDir dir, int powerlevel, g_emNpcRichLable lable, float atkwait = 60, float atktime = 100, int pp=0)
        {
            // None returns false at once, before any enemies are created. Otherwise a random cell
            // on that edge is the search centre, with message 41.
            if (dir == g_emThingDir.None) return false;
            var key = GetRandomSideKey(dir);
            return AddEnemyAtKey( race, key, powerlevel, lable, atkwait, atktime, pp, 0, 0, 41);
        }

        /// <summary>
        /// 添加一个保留的运动动物
        /// </summary>
        /// <param name="race"></param>
        /// <param name="staytime"></param>
        /// <returns></returns>
        public bool AddGodAnimal(string race, float staytime)
        {

            var key = GetRandomSideKey(g_emThingDir.None);
            // pp 1 forces the smallest power budget. staykey is a random key from
            // World.RandomRange(1, GridCount), staytime becomes the modifier's duration, and
            // message 51 is posted.
            return AddEnemyAtKey(race, key, 0, g_emNpcRichLable.Normal, 0, 0, 1, World.RandomRange(1,GridMgr.Inst.GridCount), staytime, 51);
        }

        /// <summary>
        /// 添加入侵者 战力召唤
        /// </summary>
        /// <param name="bkey"></param>
        /// <param name="race"></param>
        /// <param name="powerlevel"></param>
        /// <param name="lable"></param>
        /// <param name="staykey"></param>
        /// <param name="staytime"></param>
        /// <param name="msgid"></param>
        /// <returns></returns>
        public bool AddEnemyAtKey(string race, int bkey, int powerlevel, g_emNpcRichLable lable,
            float atkwait = 60, float atktime = 100, int pp = 0, int staykey =0, float staytime = 0, int msgid = 41)
        {
            var plys = Things.GetPlayerActiveNpcs();
            // Needs an active player NPC, whose key is the path target for every candidate cell.
            if (plys == null || plys.Count == 0) return false;
            var npcs = CallEnemies(race, powerlevel, lable, true, pp);
            if (npcs == null || npcs.Count == 0) return false;
            var npckey = plys[0].Key;
            var index = npcs.Count;
            var msg = false;
            // Searches radius 50 around bkey. Each cell with a base-grid path to the player takes
            // the next enemy from the end of the list, and the search stops once all are placed.
            GridMgr.Inst.DoAroundKey(bkey, 50, (i, key) =>
            {
                if (CheckPath(key, npckey, g_emPathEndMode.OnPos, false, false) > 0)
                {
                    var npc = npcs[index - 1];
                    NpcMgr.Instance.AddNpc(npc, key, this, g_emFightCamp.Enemy);
                    // staykey 0 makes an attacker that moves on automatically. Otherwise BornGrid
                    // holds the staykey and the enemy does not auto-attack.
                    npc.FightBody.AutoNext = staykey == 0;
                    npc.FightBody.IsAttacker = staykey == 0;
                    npc.FightBody.AttackWait = atkwait;
                    npc.FightBody.AttackTime = atktime;
                    npc.BornGrid = staykey;
                    npc.EnemyType = g_emEnemyType.Attacker;
                    if (staytime > 0)
                    {
                        npc.AddModifier("SysGodMonsterModifier", 1, false).Duration = staytime;
                    }
                    // Only the first enemy placed posts a message.
                    if (!msg)
                    {
                        msg = true;
                        MsgMgr.Instance.AddMsg(msgid, npc, null, 0, true, false);
                    }
                    index--;
                }

                if (index == 0)
                {
                    return false;
                }

                return true;
            });
            bool rs = false;
            // Enemies that were never placed are removed. The result is true if at least one enemy
            // made it onto the map.
            foreach (var item in npcs)
            {
                if (!item.AtG)
                {
                    //被限制了
                    ThingMgr.Instance.RemoveThing(item);
                }
                else
                {
                    rs = true;
                }
            }
            return rs;
        }
        #endregion

        #region 元素相关
        public float GetLing(int key)
        {
            // Effect is applied over the Ling layer's value, LingAddtionAddV is added, and the
            // result is floored at 0.
            return Mathf.Max(0, Effect.GetEffect(key, g_emMapEffectKind.Ling, Ling.GetLing(key)) + GetWorldProperty(g_emMapProperty.LingAddtionAddV));
        }

        public float GetFertility(int key)
        {
            // Effect-adjusted terrain fertility times (1 + FertilityAddP), floored at 0. For
            // example, 1.2 with an addition of 0.25 gives 1.5.
            return Mathf.Max(0, Effect.GetEffect(key, g_emMapEffectKind.Fertility, Terrain.GetTerrain(key).Fertility) * (1+ GetWorldProperty(g_emMapProperty.FertilityAddP)));
        }

        public float GetLight(int key)
        {
            var area = AreaMgr.Instance.CheckArea(key, "Room") as AreaRoom;
            if (area != null)
            {
                // Inside a room the weather base light is halved before the strongest light effect
                // is taken.
                return Effect.GetEffectMax(key, g_emMapEffectKind.Light, World.Weather.GetLight()*0.5f);
            }
            return Effect.GetEffectMax(key, g_emMapEffectKind.Light, World.Weather.GetLight());
        }


        public float GetSunLight(int key)
        {
            var area = AreaMgr.Instance.CheckArea(key, "Room") as AreaRoom;
            if (area != null)
            {
                // Sunlight ignores light effects. Rooms get 60% of the weather light.
                return World.Weather.GetLight() * 0.6f;
            }
            return World.Weather.GetLight();
        }
        /// <summary>
        /// 最终生成的对象真正漂亮值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public float GetBeauty(int key, bool checkroom = true)
        {
            // Room cells return the room's BeautyValue directly.
            var area = AreaMgr.Instance.CheckArea(key, "Room") as AreaRoom;
            if(area !=null)
            {
                return area.BeautyValue;
            }
            float rs = 0;
            int count = 0;
            // Averages base beauty over radius 6, leaving out room cells. The division runs only
            // for a non-zero sum, so a count of 0 is never divided by. For example, a sum of 12
            // over 48 cells gives 0.25.
            GridMgr.Inst.DoAroundKey(key, 6, (i, node)=> 
            {
                if (AreaMgr.Instance.CheckArea(node, "Room") != null) return true;
                rs += GetBaseBeauty(node);
                count++;
                return true;
            });
            if (rs != 0) rs /= count;
            return Effect.GetEffect(key, g_emMapEffectKind.Beauty, rs);
        }


        public float[] GetElement(int key)
        {
            // Seven slots: 0 unused, 1 to 5 the five elements, 6 the shared part.
            float[] elements = new float[7];
            GetElement(key, ref elements);
            return elements;
        }

        public void GetElement(int key, ref float[] rs)
        {
            rs[0] = 0;
            rs[1] = Effect.GetEffect(key, g_emMapEffectKind.Jin) * (1f+ GetWorldProperty(g_emMapProperty.JinAddP));
            rs[2] = Effect.GetEffect(key, g_emMapEffectKind.Mu) * (1f + GetWorldProperty(g_emMapProperty.MuAddP));
            rs[3] = Effect.GetEffect(key, g_emMapEffectKind.Shui) * (1f + GetWorldProperty(g_emMapProperty.ShuiAddP));
            rs[4] = Effect.GetEffect(key, g_emMapEffectKind.Huo) * (1f + GetWorldProperty(g_emMapProperty.HuoAddP));
            rs[5] = Effect.GetEffect(key, g_emMapEffectKind.Tu) * (1f + GetWorldProperty(g_emMapProperty.TuAddP));
            // Slot 6 takes the smallest of the five scaled values, which is then removed from
            // each. For example, 3, 5, 2, 4, 6 give a minimum of 2, leaving 1, 3, 0, 2, 4 with
            // slot 6 at 2 before the Chaos effect is added.
            rs[6] = Mathf.Min(new float[]{rs[1], rs[2], rs[3], rs[4], rs[5] });
            for (int i = 1; i <= 5; i++)
            {
                rs[i] = rs[i] - rs[6];
            }
            rs[6] += Effect.GetEffect(key, g_emMapEffectKind.Chaos);
        }

        /// <summary>
        /// Scratch arrays kept on the map so per-cell element queries allocate nothing.
        /// </summary>
        float[] GetElementTemp = new float[7];
        float[] GetPowerTemp = new float[7];
        public float[] GetElementProportion(int key)
        {
            // Allocating wrapper for callers that do not keep their own buffer.
            float[] elements = new float[7];
            GetElementProportion(key, ref elements);
            return elements;
        }

        /// <summary>
        /// The two temp arrays are shared, so this is not reentrant. Slots 1 to 6 add the shared
        /// amount back in before dividing, and slot 0 stays at 0. All entries are 0 when the total
        /// is 0.
        /// </summary>
        public void GetElementProportion(int key, ref float[] rs)
        {
            GetElement(key, ref GetElementTemp);
            // Continuing the example 1, 3, 0, 2, 4 with slot 6 at 2: total 12, slot 1 gives (1 +
            // 2) / 12 = 0.25, and slot 6 adds its own value twice, giving 4 / 12.
            var total = GetElementTemp[6] + GetElementTemp[1] + GetElementTemp[2] + GetElementTemp[3] + GetElementTemp[4] + GetElementTemp[5];

            if (total == 0)
            {
                for (int i = 0; i < rs.Length; i++)
                {
                    rs[i] = 0;
                }
            }
            else
            {
                for (int i = 0; i < rs.Length; i++)
                {
                    var v = GetElementTemp[i];
                    if(i>0)
                    {
                        v += GetElementTemp[6];
                    }
                    rs[i] = v / total;
                }
            }
        }

        public float GetElementPower(int key, g_emElementKind kind)
        {
            if (kind == g_emElementKind.None)
            {
                // None always returns 1 and needs no lookup.
                return 1;
            }
            GetElementProportion(key, ref GetPowerTemp);
            // Total is summed from the proportions. A cell with no elements returns 0.
            var total = GetPowerTemp[6] + GetPowerTemp[1] + GetPowerTemp[2] + GetPowerTemp[3] + GetPowerTemp[4] + GetPowerTemp[5];
            if (total == 0) return 0;
            if (kind == g_emElementKind.Chaos)
            {
                return GetPowerTemp[6] / total;
            }

            // Own share plus the shared slot, plus twice the slot from ReverseElementBornMap,
            // minus twice the slot from ReverseElementContraryMap, all divided by total.
            var rs = GetPowerTemp[(int)kind] + GetPowerTemp[6] + 2*GetPowerTemp[GameDefine.ReverseElementBornMap[(int)kind]] - 2 * GetPowerTemp[GameDefine.ReverseElementContraryMap[(int)kind]];
            rs /= total;
            return rs;
        }
        #endregion

        #region 假随机随机掉落不重不漏
        bool GirdCanDrop(int node, int count, ThingDef t)
        {
            // A cell accepts a drop only if it is walkable, has no building, has no plant of Kind
            // Mine, and, on storage space, has room for count with a matching lock def. It must
            // also not hold an item whose LingPower or YouPower is positive.
            if (!CheckGridWalkAble(node)) return false;
            if (Things.GetThingAtGrid(node, g_emThingType.Building) != null) return false;
            var temp = Things.GetThingAtGrid(node, g_emThingType.Plant);
            if (temp != null && temp.def.Plant.Kind == g_emPlantKind.Mine) return false; //种在矿上的植物不可掉落
            var empty = Things.GetThingAtGrid(node, g_emThingType.Space);
            if (empty != null && ((SpaceThing)empty).ParentArea.def.IsStorage > 0)
            {
                if (((SpaceThing)empty).Lock.FreeCount < count || (((SpaceThing)empty).LockThingDef != null && ((SpaceThing)empty).LockThingDef != t))
                {
                    return false;
                }
            }
            if (empty != null && ((SpaceThing)empty).CurThing != null && ((SpaceThing)empty).CurThing.ThingType == g_emThingType.Item)
            {
                var item = ((SpaceThing)empty).CurThing as ItemThing; 
                if (item.LingPower > 0 || item.YouPower > 0)
                {
                    return false;
                }
            }
            return true;
        }


        public  List<ItemThing> DropItems(List<DropItemData> dropdatas, Npc npc, int key, float countfix=1, bool befound = false, bool needcarry = true, float ling = 0, int mode=0, bool needclick=false)
        {
            List<ItemThing> rs = null;
            int total = 0;
            List<ItemGroup> ig = new List<ItemGroup>();
            // Mode 0 rolls each entry independently. Other modes pick exactly one eligible entry
            // by weighted draw.
            if (mode == 0)
            {
                for (int i = 0; i < dropdatas.Count; i++)
                {
                    var group = ItemGroupFromDropdata(dropdatas[i], npc, countfix);
                    if (group != null)
                    {
                        var def = ThingMgr.Instance.GetDef(g_emThingType.Item, group.Name);
                        // Rate is at least 1 here, so total is the sum of rate times count used
                        // below to split ling.
                        var rate = Mathf.Max(1, def.Rate);
                        total += rate * group.Count;
                        ig.Add(group);
                    }
                }
            }
            else
            {
                float totalrate = 0f;
                for (int i = 0; i < dropdatas.Count; i++)
                {
                    var data = dropdatas[i];
                    if (!string.IsNullOrEmpty(data.ThingDef))
                    {
                        // Entries pass when they have no condition, when no NPC is given, or when
                        // the NPC meets the condition.
                        if (data.Condition == null || npc == null || World.CheckActionCondition(data.Condition, npc))
                        {
                            totalrate += dropdatas[i].Rate;
                        }
                    }
                }
                // Roulette draw. For example, rates 1 and 3 give a totalrate of 4, and a roll of
                // 2.5 passes the running sums 1 then 4, so the second entry is chosen.
                float v = World.RandomRange(0, totalrate);
                float r = 0f;
                for (int i = 0; i < dropdatas.Count; i++)
                {
                    var data = dropdatas[i];
                    if (!string.IsNullOrEmpty(data.ThingDef))
                    {
                        if (data.Condition == null || npc == null || World.CheckActionCondition(data.Condition, npc))
                        {
                            r += data.Rate;
                            if (r >= v)
                            {
                                var group = new ItemGroup()
                                {
                                    Name = data.ThingDef,
                                    Count = Mathf.CeilToInt(data.Count*countfix),
                                    Stuff = data.Stuff,
                                };
                                var def = ThingMgr.Instance.GetDef(g_emThingType.Item, group.Name);
                                total += def.Rate * group.Count;
                                ig.Add(group);
                                break;
                            }
                        }
                    }
                }
            }
            foreach (var group in ig)
            {
                var def = ThingMgr.Instance.GetDef(g_emThingType.Item, group.Name);
                var rate = Mathf.Max(1, def.Rate);
                // Ling is split by each group's share. For example, total 30 and a group with rate
                // 2 and count 5 receives ling × 10 / 30.
                rs = DropItems(group.Name, group.Stuff, group.Count, key, befound, needcarry, ling * ((float)(rate * group.Count) / total), needclick: needclick);
            }
            return rs;
        }

        ItemGroup ItemGroupFromDropdata(DropItemData dropdata, Npc npc, float countfix=1 )
        {
            // Entries without a definition name never drop.
            if (string.IsNullOrEmpty(dropdata.ThingDef))
            {
                return null;
            }

            // The condition is checked only when an NPC is given.
            if (dropdata.Condition != null)
            {
                if (npc != null)
                {
                    if (!World.CheckActionCondition(dropdata.Condition, npc))
                    {
                        return null;
                    }
                }
            }

            // Rate is a chance from 0 to 1. For example, 0.25 drops when the roll is at most 0.25.
            if (World.RandomRange(0f, 1f) > dropdata.Rate)
            {
                return null;
            }
            // Count is rounded up after scaling, so 3 × 0.5 = 1.5 becomes 2. A count of 0 yields
            // no group.
            var count = Mathf.CeilToInt(dropdata.Count * countfix);
            if (count == 0) return null;

            return new ItemGroup() { Name = dropdata.ThingDef, Stuff = dropdata.Stuff, Count = count };
        }
        /// <summary>
        /// 创建一些物品 分裂成小组
        /// </summary>
        /// <param name="itemname"></param>
        /// <param name="count"></param>
        /// <param name="key"></param>
        /// <param name="needcarry"></param>
        /// <param name="beFound"></param>
        /// <returns></returns>
        public List<ItemThing> DropItems(string itemname, string stuff, int count, int key, bool beFound = false, bool needcarry = true, float ling = 0, float addq = -1f, bool needclick=false)
        {
            if (count == 0)
            {
                return null;
            }
            var def = ThingMgr.Instance.GetDef(g_emThingType.Item, itemname);
            // Items without BeMade stuff categories skip random quality and go to
            // DropOriginalItems.
            if (def.Item.BeMade == null || def.Item.BeMade.StuffCategories == null)
            {
                return DropOriginalItems(itemname, count, key, beFound, needcarry, ling, needclick);
            }
            // Ling is spread evenly per unit, so each stack gets its share by size.
            float earper = ling / count;
            List<ItemThing> rs = new List<ItemThing>();
            int start = Mathf.Min(count, def.MaxStack);
            if (count <= start)
            {
                var n = ItemRandomMachine.RandomItem(def.Name, stuff, 0, 12, addq);
                n.AddLing(earper*count);
                n.ChangeCount(count);
                DropItem(n, key, beFound, needcarry, needclick: needclick);
                rs.Add(n);
                return rs;
            }
            // Splits into MaxStack-sized stacks through recursion. For example, count 25 and
            // MaxStack 10 give calls for 10, 10 and 5, each creating one random item.
            while (count > 0)
            {
                var c = Mathf.Min(count, start);
                var t = DropItems(itemname, stuff, c, key, beFound, needcarry, earper * c, addq, needclick);
                rs.AddRange(t);
                count -= c;
            }
            return rs;
        }

        /// <summary>
        /// 创建物品 原型
        /// </summary>
        /// <param name="itemname"></param>
        /// <param name="count"></param>
        /// <param name="key"></param>
        /// <param name="needcarry"></param>
        /// <returns></returns>
        public List<ItemThing> DropOriginalItems(string itemname, int count, int key, bool beFound = false, bool needcarry = true, float ling = 0, bool needclick=false)
        {
            if (count == 0)
            {
                return null;
            }
            var def = ThingMgr.Instance.GetDef(g_emThingType.Item, itemname);
            List<ItemThing> rs = new List<ItemThing>();
            float eling = ling / count;
            // A key of 0 or less creates stacks at key 0 without any drop search.
            if (key <= 0)
            {
                while (count > 0)
                {
                    var c = Mathf.Min(count, def.MaxStack);
                    var n = ThingMgr.Instance.AddItemThing(0, def.Name, this, c, false);
                    n.AddLing(eling*c);
                    if (beFound)
                    {
                        n.FoundMe();
                    }
                    if (needcarry)
                    {
                        n.AddCommandIfNotExist("Carry");
                    }
                    count = count - c;
                    if (needclick) n.NeedClick = true;
                    rs.Add(n);
                }
            }
            else
            {
                // Searches radius 50. Existing stacks of the same item are topped up to MaxStack
                // first, and remaining units start new stacks. For example, 15 units with MaxStack
                // 10 and a 7-stack nearby leave 12, then a new 10 and a new 2.
                GridMgr.Inst.DoAroundKey(key, 50, (i, node) =>
                {
                    // GirdCanDrop is checked against the full remaining count, so storage cells
                    // with less free room are skipped.
                    if (!GirdCanDrop(node, count, def))
                    {
                        return true;
                    }

                    var n = Things.GetItemAtGrid(node);
                    if (n != null)
                    {
                        if (n.def != def) return true;
                        if (n.Count >= def.MaxStack) return true;
                        var c = def.MaxStack - n.Count;//叠加
                        c = Mathf.Min(c, count);
                        n.ChangeCount(n.Count + c);
                        n.AddLing(eling*c);
                        if(def.Ling!=null)
                        n.AddLing(def.Ling.LingNum * c);
                        count -= c;
                        if (beFound)
                        {
                            n.FoundMe();
                        }
                        if (needcarry)
                        {
                            var cmd = n.CheckCommandSingle("Carry") as CommandCarry;
                            if(cmd != null)
                            {
                                cmd.AddCount(c);
                            }
                            else
                            {
                                n.AddCommandIfNotExist("Carry");

                            }
                        }
                        rs.Add(n);
                    }
                    else
                    {
                        var c = Mathf.Min(count, def.MaxStack);
                        n = ThingMgr.Instance.AddItemThing(node, def.Name, this, c, needclick);
                        n.AddLing(eling * c);
                        if (beFound)
                        {
                            n.FoundMe();
                        }
                        if (needcarry)
                        {
                            n.AddCommandIfNotExist("Carry");
                        }
                        count -= c;
                        rs.Add(n);
                    }
                    // Returning false ends the search once every unit is placed.
                    return count > 0;
                });
        }

            return rs;
        }

        public void DropItem(ItemThing item, int key, bool beFound = false, bool needcarry = true, bool noself=false, bool needclick=false, float carrywait = 0)
        {
            if (item == null)
            {
                return;
            }

            // Items already on the map are left as they are.
            if (item.AtG)
            {
                return;
            }
            // A zero or negative count is logged and the item is removed instead of being placed.
            if (item.Count <= 0)
            {
                KLog.Err("Item Count <= 0");
                ThingMgr.Instance.RemoveThing(item, true);
                return;
            }
            GridMgr.Inst.Key2P(key);
            var rkey = 0;
            // Takes the first cell within radius 50 that accepts the item and holds no other item.
            // noself excludes the key itself, and with no match the item falls back to the key.
            GridMgr.Inst.DoAroundKey(key, 50, (i, node) =>
            {
                if (noself && node == key) return true;
                if (!GirdCanDrop(node, item.Count, item.def))
                {
                    return true;
                }
                if (Things.GetThingAtGrid(node, g_emThingType.Item) != null)
                {
                    return true;
                }
                rkey = node;
                return false;
            });
            if(rkey==0)
            {
                rkey = key;
            }
            if (needclick) item.NeedClick = true;
            item.SetPostion(rkey);
            if (beFound)
            {
                item.FoundMe();
            }
            if (needcarry)
            {
                // A positive carrywait is passed to the Carry command through RefushCreateTime.
                var cmd = item.AddCommandIfNotExist("Carry");
                if(cmd != null && carrywait >0)
                {
                    cmd.RefushCreateTime(carrywait);
                }
            }
        }


        #endregion

        #region 突发自然灾害方面的实现
        bool CantMakeRoom(int key)//建造判定力度调整
        {
            // True only for cells that bound a room: working room-making buildings and room-making
            // plants.
            var th = Things.GetThingAtGrid(key, g_emThingType.Building);

            BuildingThing building = th as BuildingThing;
            // A door sets manbuild but does not by itself make this return true.
            if (building != null && building.def.Building.IsDoor > 0)
            {
                manbuild = true;
            }
            if (building != null && building.BuildingState == g_emBuildingState.Working && building.def.Building.CanMakeRoom > 0)
            {
                manbuild = true;
                return true;
            }

            th = Things.GetThingAtGrid(key, g_emThingType.Plant);
            PlantThing plant = th as PlantThing;
            if (plant != null && plant.def.Plant.CanMakeRoom > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        ///  雷击
        /// </summary>
        /// <param name="key"></param>
        public void StrikePoint(int key, float damage = 100, float complex = 0.2f, Vector3? begin =null)
        {
            // Each living, visible NPC on the cell takes Chaos thunder damage. When ReduceDamage
            // returns true, a random body part also gets a thunder injury.
            var ns = Things.GetNpcByKey(key);
            if (ns != null)
            {
                foreach (var n in ns)
                {
                    if (n != null && n.IsValid && !n.IsDeath && !n.IsCorpse && !n.IsHide)
                    {
                        if (n.ReduceDamage(damage, null, g_emElementKind.Chaos, g_emDamageSource.Thunder))
                        {
                            var part = n.PropertyMgr.BodyData.RandomPart();
                            if (part != null)
                            {
                                var d = n.AddDamage(part.def.Name, "Jin_ThunderDamage", 1, true);
                                d.From = "雷击";
                            }
                        }
                    }
                }
            }

            var ts = Things.GetThingsAtGrid(key);
            if (ts != null)
            {
                // Copied first, so the loop does not walk the grid's own collection while damage
                // is applied.
                List<Thing> cts = new List<Thing>();
                cts.AddRange(ts);
                foreach (var t in cts)
                {
                    if (t != null && t.IsValid && t.IsDeath == false && !t.IsHide && t.CheckWorkingAfterPutdown())
                    {
                        t.ReduceDamage(damage, null, g_emElementKind.Chaos, g_emDamageSource.Thunder);
                    }
                }
            }
            // Every strike sets fire at level 1 on the cell, whether or not anything was hit.
            Spread.AddFireAtKey(key, 1);
            // With a start point the bolt is drawn from it. Otherwise the renderer uses its
            // default start for the key.
            if (begin != null)
            {
                MapRender.Instance.Strike(begin, GridMgr.Inst.Grid2Postion(key), 1, complex);
            }
            else
            {
                MapRender.Instance.Strike(key, 1, complex);
            }
        }
        
        public void CheckRoom(int key,bool check=true)
        {
            // With check set, stops unless at least 2 of the four orthogonal neighbours are room
            // boundaries.
            if (check)
            {
                var whole = GridMgr.Inst.GetFourWay(key);
                var wc = 0;
                for (int i = 0; i < whole.Count; i++)
                {
                    var item = whole[i];
                    if (CantMakeRoom(item))
                    {
                        wc++;
                    }
                    if (wc >= 2)
                    {
                        break;
                    }
                }
                if (wc < 2)
                {
                    return;
                }
            }
            var neibers = GridMgr.Inst.GetNeighbor(key);
            List<AreaBase> badd = new List<AreaBase>();
            List<AreaRoom> croom = new List<AreaRoom>();
            // Flood-fills from each cell from GetNeighbor, skipping cells already inside a room
            // built during this call.
            for (int i = 0; i < neibers.Count; i++)
            {
                var gkey = neibers[i];
                var area = AreaMgr.Instance.CheckArea(gkey, "Room");
                if (area != null && badd.Contains(area))
                {
                    continue;
                }
                var h = FindRoom(gkey);
                if (h != null && h.Count > 0)
                {
                    AreaBase tarea = null;
                    // Every cell of a found region is taken out of its old room and added to one
                    // new room for that region.
                    for (int j = 0; j < h.Count; j++)
                    {
                        var rk = h[j];

                        area = AreaMgr.Instance.CheckArea(rk, "Room");
                        if (area != null)
                        {
                            area.RemoveAllGrid();
                        }

                        if (tarea == null)
                        {
                            tarea = AreaMgr.Instance.CreateArea("Room", rk, this);
                            badd.Add(tarea);
                            croom.Add(tarea as AreaRoom);
                        }
                        tarea.AddGrid(rk);
                    }
                }
            }
            // New rooms are updated only after all regions are assigned.
            for (int i = 0; i < croom.Count; i++)
            {
                croom[i].UpdateRoom();
            }
        }

        public List<int> FindRoom(int gridkey)
        {
            // manbuild is reset so only boundaries met during this search count.
            manbuild = false;
            var map = World.map;
            Queue<int> queue = new Queue<int>();
            // A boundary start cell cannot be inside a room.
            if (CantMakeRoom(gridkey))
            {
                return null;
            }

            int areaSize = 1;
            List<int> keys = new List<int>();
            Dictionary<int, int> temp = new Dictionary<int, int>();
            temp.Add(gridkey, 0);
            keys.Add(gridkey);
            queue.Enqueue(gridkey);
            while (queue.Count > 0)
            {
                int key = queue.Dequeue();
                int x;
                int y;
                GridMgr.Inst.Key2P(key, out x, out y);
                foreach (var point in sFindRoomPoint)
                {
                    var xx = x + (int)point.x;
                    var yy = y + (int)point.y;
                    var g = GridMgr.Inst.P2Key(xx, yy, false);
                    if (!GridMgr.Inst.KeyVaild(g))
                    {
                        continue;
                    }
                    var canmake = !CantMakeRoom(g);
                    if (xx >= 0 && xx < map.Size && yy >= 0 && yy < map.Size && !temp.ContainsKey(g) && canmake)
                    {

                        queue.Enqueue(g);
                        temp.Add(g, 0);
                        keys.Add(g);
                        // More than 400 cells means the region is treated as open ground and
                        // rejected.
                        if (temp.Count > 400)
                        {
                            return null;
                        }
                        areaSize++;
                    }
                }
            }
            // Accepted only when the fill met a door or a working room-making building and covers
            // at least 3 cells.
            if (manbuild && keys.Count >= 3)
            {
                UnityEngine.Debug.Log("FindRoom " + temp.Count);
                return keys;
            }
            return null;
        }
        #endregion


        public bool isLingStone(int key)
        {
            return Ling.isLingStone(key);
        }
        public float GetLingAddion(int key)
        {
            // Reads the LingAddion effect with a default of 0.
            return Effect.GetEffect(key, g_emMapEffectKind.LingAddion,0,true);
        }
        /// <summary>
        /// One pending timed arrival in DelayJoiners. Enemy selects AddEnemyAtSide, otherwise
        /// AddJoiner runs.
        /// </summary>
        public class AddJoinerData
        {
            /// <summary>
            /// Absolute World.TolSecond at which Step fires the entry.
            /// </summary>
            public float Trigger;
            public string Race;
            public int Count;
            public int Level;
            public bool Enemy;
            /// <summary>
            /// Used only for enemy entries, together with AtkTime.
            /// </summary>
            public g_emNpcRichLable Rich;
            public float AtkTime;
            /// <summary>
            /// Base property additions by index, used only for joiners. Zero entries are skipped.
            /// </summary>
            public float[] FB;
        }
    }
}
