using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Data kept across games and runs (settings, counters, the tutorial flag, achievements, the
    /// hardcore save times), in saves/GlobleData.json: LoadData at start, SaveData on the way.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GlobleDataMgr
    {
        const string FileName = "/saves/GlobleData.json";
        static GlobleDataMgr s_Instance;

        public static GlobleDataMgr Instance
        {
            get
            {
                if (s_Instance == null)
                    LoadData();
                return s_Instance;
            }
        }

        [JsonProperty]
        Dictionary<string, int> Ints = new Dictionary<string, int>();
        [JsonProperty]
        Dictionary<string, float> Floats = new Dictionary<string, float>();
        // Hardcore: the world time of the last save of each save id.
        [JsonProperty]
        Dictionary<int, float> SaveTimes = new Dictionary<int, float>();
        [JsonProperty]
        string UserKey;
        [JsonProperty]
        int AutoSaveIndex = -1;

        /// <summary>
        /// New games begun (World.BeginEvent counts them).
        /// </summary>
        [JsonProperty]
        public int NewCount { get; set; }

        /// <summary>
        /// The game's version as numbers (major, minor, patch).
        /// </summary>
        public Vector3 VER
        {
            get
            {
                int[] n = new int[3];
                string[] parts = Application.version.Split('.');
                for (int i = 0; i < parts.Length && i < 3; i++)
                    int.TryParse(parts[i], out n[i]);
                return new Vector3(n[0], n[1], n[2]);
            }
        }

        public static void LoadData()
        {
            string path = GFileUtil.LocateFile(FileName);
            GlobleDataMgr data = null;
            try
            {
                if (File.Exists(path))
                    data = JsonConvert.DeserializeObject<GlobleDataMgr>(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                KLog.Err(e.ToString());
            }
            s_Instance = data ?? new GlobleDataMgr();
        }

        public static void SaveData()
        {
            if (s_Instance == null)
                return;
            File.WriteAllText(GFileUtil.LocateFile(FileName), JsonConvert.SerializeObject(s_Instance, Formatting.Indented));
        }

        public int GetInt(string key, int def = 0)
        {
            return Ints.TryGetValue(key, out int v) ? v : def;
        }

        public void SetInt(string key, int v)
        {
            Ints[key] = v;
        }

        public float GetFloat(string key, float def = 0f)
        {
            return Floats.TryGetValue(key, out float v) ? v : def;
        }

        public void SetFloat(string key, float v)
        {
            Floats[key] = v;
        }

        /// <summary>
        /// This install's key, made on first use and kept.
        /// </summary>
        public string GetUserKey()
        {
            if (string.IsNullOrEmpty(UserKey))
            {
                UserKey = Guid.NewGuid().ToString("N");
                SaveData();
            }
            return UserKey;
        }

        /// <summary>
        /// The next of the three autosave slots (0, 1, 2, 0 ...), so the last three autosaves are
        /// kept.
        /// </summary>
        public int GetAutoSaveIndex()
        {
            AutoSaveIndex = (AutoSaveIndex + 1) % 3;
            return AutoSaveIndex;
        }

        public string GetSavePath(string path)
        {
            return GFileUtil.LocateFile(path);
        }

        public void SetSaveTime(int id, float time)
        {
            SaveTimes[id] = time;
        }

        /// <summary>
        /// Hardcore: a loaded world is valid only if it is the last one saved under its save id
        /// here (same world time); an older copy or a foreign file fails.
        /// </summary>
        public bool CheckSaveVaild()
        {
            var w = World.Instance;
            return w != null && SaveTimes.TryGetValue(w.SaveID, out float t) && Mathf.Abs(t - w.TolSecond) < 0.01f;
        }

        /// <summary>
        /// Removes every edible item from the world (old saves' food is dropped once on load).
        /// </summary>
        public void CleanFood()
        {
            var items = ThingMgr.Instance.GetThingList(g_emThingType.Item);
            if (items == null)
                return;
            var foods = new List<ItemThing>();
            foreach (var t in items)
            {
                if (t is ItemThing item && item.EatAble())
                    foods.Add(item);
            }
            foreach (var item in foods)
                ThingMgr.Instance.RemoveThing(item);
            KLog.Dbg("CleanFood:{0}", foods.Count);
        }
    }
}
