using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Save files: saves/&lt;name&gt;.save holds a header line ('#' then the SaveHead as JSON:
    /// version, mode) and then the game's JSON. A save without a name goes to the autosave slot
    /// "AutoSave&lt;slot&gt;". txt writes saves/&lt;name&gt;.txt instead: the bare JSON, the form
    /// LoadFromTxt reads (the tutorial's TextAsset "TeachSave").
    /// </summary>
    public class SaveMgr : IManagerModule
    {
        public class SaveHead
        {
            public float V;
            public g_emGameMode M;
        }

        public static SaveMgr Instance { get; private set; }

        public override void Init()
        {
            Instance = this;
        }

        public override void Destroy()
        {
            Instance = null;
        }

        static string GetFileName(string name, bool txt = false)
        {
            return GFileUtil.LocateFile(string.Format("/saves/{0}.{1}", name, txt ? "txt" : "save"));
        }

        static float CurVersion
        {
            get
            {
                float.TryParse(Application.version, NumberStyles.Float, CultureInfo.InvariantCulture, out float v);
                return v;
            }
        }

        public void Save(string json, string name, int slot, g_emGameMode mode, bool txt)
        {
            if (string.IsNullOrEmpty(name))
                name = "AutoSave" + slot;
            string path = GetFileName(name, txt);
            if (txt)
            {
                File.WriteAllText(path, json);
            }
            else
            {
                string head = JsonConvert.SerializeObject(new SaveHead { V = CurVersion, M = mode });
                File.WriteAllText(path, "#" + head + "\n" + json);
            }
            KLog.Dbg("Saved {0}", path);
        }

        /// <summary>
        /// The save of that name, null when there is none.
        /// </summary>
        public T Load<T>(string name) where T : class
        {
            string path = GetFileName(name);
            if (!File.Exists(path))
            {
                KLog.Err("No save: " + path);
                return null;
            }
            return LoadFromTxt<T>(File.ReadAllText(path));
        }

        /// <summary>
        /// Reads the game's JSON; a header line, if any, is skipped.
        /// </summary>
        public T LoadFromTxt<T>(string text) where T : class
        {
            if (text.StartsWith("#"))
            {
                int nl = text.IndexOf('\n');
                text = nl < 0 ? string.Empty : text.Substring(nl + 1);
            }
            return JsonConvert.DeserializeObject<T>(text, GameWatch.JsonSetting);
        }

        /// <summary>
        /// The header of a save file; a file without one reads as version 0, normal mode.
        /// </summary>
        internal static SaveHead ReadHead(string path)
        {
            string first;
            using (var sr = new StreamReader(path))
            {
                first = sr.ReadLine();
            }
            if (first == null || !first.StartsWith("#"))
                return new SaveHead();
            return JsonConvert.DeserializeObject<SaveHead>(first.Substring(1));
        }
    }
}
