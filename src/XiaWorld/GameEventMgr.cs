using System.Collections.Generic;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// The world's story events and their driver (the difficulty chosen at the menu: EasyFate,
    /// NormalFate, HardFate). Events come from Settings/GameEvent.txt (key|title|text, key = the
    /// event id or its GEventEnum name, {0} = the NPC's name); TriggerEvent shows the event and
    /// counts it (saved with the world). With GameMain.NoEvent set, events are only logged.
    /// </summary>
    public class GameEventMgr : IManagerModule
    {
        public class EventDriver
        {
            public string Name;
            public float ThunderAddion;
        }

        static readonly EventDriver[] Drivers =
        {
            new EventDriver { Name = "EasyFate", ThunderAddion = -0.3f },
            new EventDriver { Name = "NormalFate", ThunderAddion = 0f },
            new EventDriver { Name = "HardFate", ThunderAddion = 0.5f },
        };

        public static GameEventMgr Instance { get; private set; }

        readonly Dictionary<string, string[]> m_mapEvents = new Dictionary<string, string[]>();
        Dictionary<string, int> m_mapFired = new Dictionary<string, int>();

        public override void Init()
        {
            Instance = this;
            foreach (string line in GFileUtil.ReadTXT("Settings/GameEvent.txt", false).Split('\n'))
            {
                string[] f = line.Trim().Split('|');
                if (f.Length >= 3)
                    m_mapEvents[f[0]] = f;
            }
        }

        /// <summary>
        /// Starts the driver: a new game takes the one chosen at the menu (GameMain's in a test
        /// start); a loaded one keeps its saved driver.
        /// </summary>
        public void Start()
        {
            if (string.IsNullOrEmpty(GameWatch.Instance.LoadFile))
                World.Instance.GameEventDriver = GameWatch.Instance.NormalBegin ? GameWatch.Instance.DriverName : GameMain.Instance.EventDriver;
            KLog.Dbg("GameEvent driver:{0}", GetCurDriver().Name);
        }

        public EventDriver GetCurDriver()
        {
            string name = World.Instance != null ? World.Instance.GameEventDriver : null;
            foreach (var d in Drivers)
            {
                if (d.Name == name)
                    return d;
            }
            return Drivers[1];
        }

        public void TriggerEvent(int id, Npc npc = null)
        {
            Trigger(id.ToString(), npc);
        }

        public void TriggerEvent(GEventEnum e, Npc npc = null)
        {
            Trigger(e.ToString(), npc);
        }

        /// <summary>
        /// How many times the event has happened in this world.
        /// </summary>
        public int GetEventCount(string key)
        {
            return m_mapFired.TryGetValue(key, out int n) ? n : 0;
        }

        void Trigger(string key, Npc npc)
        {
            if (GameMain.Instance != null && GameMain.Instance.NoEvent)
            {
                KLog.Dbg("GameEvent skipped:{0}", key);
                return;
            }
            m_mapFired[key] = GetEventCount(key) + 1;
            KLog.Dbg("GameEvent:{0}", key);
            if (m_mapEvents.TryGetValue(key, out string[] f))
            {
                string text = string.Format(f[2].Replace("\\n", "\n"), npc != null ? npc.GetName() : string.Empty);
                Wnd_Message.Show(text, 1, null, false, f[1]);
            }
        }

        public override void Save(SL_GAME data)
        {
            data.GameEvents = new Dictionary<string, int>(m_mapFired);
        }

        public override System.Collections.IEnumerator Load(SL_GAME data)
        {
            m_mapFired = data.GameEvents ?? new Dictionary<string, int>();
            yield break;
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
