using System.Collections.Generic;
using rail;

namespace XiaWorld
{
    /// <summary>
    /// Achievements, kept in GlobleDataMgr ("Achievement&lt;id&gt;" = 1 once unlocked, and the best
    /// count reached per kind). The defs come from Settings/Achievement.txt
    /// (id|count kind|count|name; a count kind unlocks the achievement once its count reaches
    /// count). When the platform client runs, unlocks are sent to it too.
    /// </summary>
    public class AchievementMgr
    {
        public class AchievementDef
        {
            public int ID;
            public string Kind;
            public int Count;
            public string Name;
        }

        public List<AchievementDef> Defs = new List<AchievementDef>();

        IRailPlayerAchievement m_Rail;

        public void Init()
        {
            Defs.Clear();
            foreach (string line in GFileUtil.ReadTXT("Settings/Achievement.txt", false).Split('\n'))
            {
                string[] f = line.Trim().Split('|');
                if (f.Length < 4 || !int.TryParse(f[0], out int id))
                    continue;
                int.TryParse(f[2], out int count);
                Defs.Add(new AchievementDef { ID = id, Kind = f[1], Count = count, Name = f[3] });
            }
            if (RailManager.Initialized)
                m_Rail = rail_api.RailFactory().RailAchievementHelper().CreatePlayerAchievement(new RailID(0));
        }

        public bool IsUnLock(int id)
        {
            return GlobleDataMgr.Instance.GetInt("Achievement" + id) > 0;
        }

        public void UnLockAchievement(int id)
        {
            if (IsUnLock(id))
                return;
            GlobleDataMgr.Instance.SetInt("Achievement" + id, 1);
            GlobleDataMgr.SaveData();
            if (m_Rail != null)
                m_Rail.MakeAchievement(id.ToString());
            KLog.Dbg("Achievement unlocked:{0}", id);
        }

        public void CheckAchievement(g_emAchievementCountKind kind, int count)
        {
            string key = "AchievementCount" + kind;
            if (count > GlobleDataMgr.Instance.GetInt(key))
                GlobleDataMgr.Instance.SetInt(key, count);
            count = GlobleDataMgr.Instance.GetInt(key);
            foreach (var def in Defs)
            {
                if (def.Kind == kind.ToString() && count >= def.Count)
                    UnLockAchievement(def.ID);
            }
        }
    }
}
