using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// The player's school: the techniques (Gong) it has unlocked, its scale, the daily plan (one
    /// entry an hour), the food choice and the head counts the buttons check.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SchoolMgr : IManagerModule
    {
        public static SchoolMgr Instance { get; private set; }

        [JsonProperty] public List<string> GongList = new List<string>();
        [JsonProperty] public int Level = 1;
        [JsonProperty] public int FoodIndex;
        [JsonProperty] public bool AutoCook;
        [JsonProperty] public g_emTimePlanning[] Plans = new g_emTimePlanning[24];

        public override void Init()
        {
            Instance = this;
        }

        public override void Destroy()
        {
            Instance = null;
        }

        // A school exists once it has a technique to teach; it practises once it has a disciple
        // or someone who has built a foundation.
        public bool Created
        {
            get { return GongList.Count > 0; }
        }

        public bool Practice
        {
            get { return Created && GetNpcCount() > 0; }
        }

        // Feng shui of the school: the FengShui buildings it has, up to 10.
        public float FengShui
        {
            get { return World.Instance != null && World.Instance.Fengshui ? Mathf.Min(10, World.Instance.Warehouse.GetBuildingCount("FengShui")) : 0f; }
        }

        public void UnLockGong(string name, bool msg)
        {
            if (GongList.Contains(name))
                return;
            GongList.Add(name);
            if (msg)
                KLog.Dbg("UnLockGong " + name);
        }

        public void SetPlan(int hour, g_emTimePlanning plan)
        {
            Plans[hour] = plan;
        }

        public void UpNpc2Disciple(Npc npc)
        {
            npc.ChangeRank(g_emNpcRank.Disciple, true);
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, npc);
        }

        private List<Npc> Npcs()
        {
            List<Npc> rs = new List<Npc>();
            if (World.Instance == null || World.Instance.map == null)
                return rs;
            foreach (Npc n in World.Instance.map.Things.GetPlayerActiveNpcs())
            {
                if (n.Race.RaceType == g_emNpcRaceType.Wisdom && !n.IsVistor)
                    rs.Add(n);
            }
            return rs;
        }

        public int GetNpcCount()
        {
            return Npcs().Count;
        }

        public int GetSchoolData(g_emSchoolData kind)
        {
            switch (kind)
            {
                case g_emSchoolData.WaitAccept:
                    return CommandMgr.Instance.GetCount("WalkerAccept") + CommandMgr.Instance.GetCount("WalkerPersuade");
                case g_emSchoolData.NumDisciple:
                    return Npcs().FindAll(n => n.IsDisciple).Count;
                case g_emSchoolData.WaitReceive:
                    return Npcs().FindAll(n => n.PropertyMgr.Practice.IsWaitReceive()).Count;
            }
            return 0;
        }

        // Inner disciples: a quarter of the school's head count cap.
        public int GetDiscipleMax()
        {
            return Mathf.Max(1, GameDefine.GetSchoolMaxNpc(Level) / 4);
        }

        public override void Save(SL_GAME data)
        {
            data.SchoolMgr = this;
        }

        public override System.Collections.IEnumerator Load(SL_GAME data)
        {
            if (data.SchoolMgr != null)
            {
                GongList = data.SchoolMgr.GongList;
                Level = data.SchoolMgr.Level;
                FoodIndex = data.SchoolMgr.FoodIndex;
                AutoCook = data.SchoolMgr.AutoCook;
                Plans = data.SchoolMgr.Plans;
            }
            yield break;
        }
    }
}
