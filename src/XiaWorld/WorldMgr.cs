using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>Makes the world (new game) or brings it back from a save, and renders it.</summary>
    public class WorldMgr : IManagerModule
    {
        /// <summary>
        /// The world's save form. Size comes first and its setter sets up the grid, because the
        /// map that follows is rebuilt while it is read (SLClassDataAddion). Fog holds the opened
        /// cells (1), Light the lit ones, as runs (GameUlt.ToRuns).
        /// </summary>
        public class SaveData
        {
            int m_iSize;

            [JsonProperty(Order = 0)]
            public int Size
            {
                get { return m_iSize; }
                set { m_iSize = value; GridMgr.Inst.Init(value); }
            }

            [JsonProperty(Order = 1)] public World World;
            [JsonProperty(Order = 2)] public List<int> Fog = new List<int>();
            [JsonProperty(Order = 3)] public List<int> Light = new List<int>();
        }

        public static WorldMgr Instance { get; private set; }

        public World curWorld { get; private set; }

        public bool IsLoading { get; set; }

        public override void Init()
        {
            Instance = this;
        }

        public override void Destroy()
        {
            curWorld?.Destroy();
            curWorld = null;
            Instance = null;
        }

        /// <summary>A new world on the grid GridMgr was set to, then its map drawn and its clock started.</summary>
        public IEnumerator Create()
        {
            var gw = GameWatch.Instance;
            curWorld = new World
            {
                GameMode = gw.Mode,
                NewBee = gw.NewbeeMode,
                RealMode = gw.RealMode,
                GameEventDriver = gw.DriverName,
                SaveID = Environment.TickCount & int.MaxValue,
                UserID = GlobleDataMgr.Instance.GetUserKey(),
            };
            yield return curWorld.MakeMap(GridMgr.Inst.Size);
            curWorld.map.Draw();
            curWorld.Start();
        }

        public override void Step(float dt)
        {
            curWorld?.Step(dt);
        }

        public void Render(float dt)
        {
            curWorld?.Render(dt);
        }

        public override void Save(SL_GAME data)
        {
            var sd = new SaveData { Size = curWorld.map.Size, World = curWorld };
            var fog = MapRender.Instance.Fog;
            sd.Fog = GameUlt.ToRuns(GridMgr.Inst.GridCount, k => fog.IsInDrak(k) ? 0 : 1);
            sd.Light = GameUlt.ToRuns(GridMgr.Inst.GridCount, k => fog.IsInLight(k) ? 1 : 0);
            data.World = sd;
        }

        public override IEnumerator Load(SL_GAME data)
        {
            curWorld = new World(data.World.World);
            curWorld.LoadInit();
            curWorld.map.World = curWorld;
            yield break;
        }

        /// <summary>After the things are back on the map: the world restarts, the map is drawn and the saved fog opened.</summary>
        public override void AfterLoad(SL_GAME data)
        {
            curWorld.LoadStart();
            curWorld.map.Draw();
            var fog = MapRender.Instance.Fog;
            GameUlt.FromRuns(data.World.Fog, (k, open) =>
            {
                GridMgr.Inst.Key2P(k, out int x, out int y);
                if (open == 1)
                    fog.Unfog(x, y);
            });
            GameUlt.FromRuns(data.World.Light, (k, lit) =>
            {
                GridMgr.Inst.Key2P(k, out int x, out int y);
                if (lit == 1)
                    fog.Lightfog(x, y);
            });
        }

        public override void AfterLoad2(SL_GAME data)
        {
            IsLoading = false;
        }
    }
}
