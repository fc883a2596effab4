using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// An npc's needs by g_emNeedType. Food, water and rest are fullness (100 = full) and run
    /// down with time; Practice is the wish to practise (up to 1000), growing in those who have
    /// a gong; MindState drifts toward half the mood. FLAG_NONEED stops them all.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcNeeds
    {
        static readonly float[] Max = { 100f, 100f, 100f, 1000f, 100f };
        // change per game second: food lasts 1.5 days, water and rest a day (a day = 600 s)
        static readonly float[] Speed = { -100f / 900f, -100f / 600f, -100f / 600f, 1000f / 6000f, 0f };

        public Npc npc;
        [JsonProperty] public float[] Values = { 100f, 100f, 100f, 0f, 50f };

        public float GetNeedValue(g_emNeedType type)
        {
            return Values[(int)type];
        }

        /// <summary>0 (lowest) .. 4 (highest), a fifth of the range each.</summary>
        public int GetNeedLevel(g_emNeedType type)
        {
            int i = (int)type;
            return Mathf.Clamp((int)(Values[i] / Max[i] * 5f), 0, 4);
        }

        public void AddNeedValue(g_emNeedType type, float v)
        {
            int i = (int)type;
            Values[i] = Mathf.Clamp(Values[i] + v, 0f, Max[i]);
        }

        /// <summary>What hunger, thirst and tiredness (below 30) take from the mood.</summary>
        public float MoodEffect
        {
            get
            {
                float v = 0f;
                for (int i = 0; i < 3; i++)
                    v -= Mathf.Max(0f, 30f - Values[i]) * 0.5f;
                return v;
            }
        }

        public void Step(float dt)
        {
            if (npc.HasSpecialFlag(g_emNpcSpecailFlag.FLAG_NONEED))
                return;
            for (int i = 0; i < 3; i++)
                AddNeedValue((g_emNeedType)i, Speed[i] * dt);
            if (npc.PropertyMgr.Practice.Gong != null)
                AddNeedValue(g_emNeedType.Practice, Speed[3] * dt);
            float mind = npc.PropertyMgr.MoodData.RealMoodValue / 2f;
            AddNeedValue(g_emNeedType.MindState, (mind - Values[4]) * Mathf.Min(1f, dt / 600f));
        }
    }
}
