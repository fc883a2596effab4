using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// An npc's cultivation. GongStateLevel is the realm (0 mortal, 1 炼气, 2 筑基, 3 金丹, 4 元婴,
    /// 5 化神, 6 合道), each of three stages. Practice (Value) fills a stage; the last stage of a
    /// realm ends at the neck (TouchNeck) until a breakthrough (BrokenNeck), which spends ling and
    /// on reaching 金丹 gives the gold core its grade (GoldLevel). While not at the neck, ling the
    /// npc holds turns into practice at the gong's efficiency. Also kept: master and apprentices,
    /// insight (TreeExp, LearnedTree), learned esoterica, pill formulas and magics.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class NpcPractice
    {
        public const int MAXLEVEL = 6;
        static readonly float[] AgeAddions = { 0f, 20f, 100f, 300f, 700f, 1500f, 3000f };
        static readonly float[] LingAddions = { 50f, 300f, 1000f, 3000f, 8000f, 20000f, 50000f };

        public NpcPropertyMgr Mgr;

        [JsonProperty] public string GongName;
        [JsonProperty] public int GongStateLevel;
        [JsonProperty] public int Stage;
        [JsonProperty] public float Value;
        [JsonProperty] public bool TouchNeck;
        [JsonProperty] public int GoldLevel;
        [JsonProperty] public int GodLevel;
        [JsonProperty] public float ZhuJiValue;
        [JsonProperty] public float Potential = 1f;
        [JsonProperty] public float TreeExp;
        [JsonProperty] public int MasterID;
        [JsonProperty] public int WaitMasterID;
        [JsonProperty] public List<int> ApprenticeList = new List<int>();
        [JsonProperty] public List<string> LearnedTree = new List<string>();
        [JsonProperty] public List<string> EsotericaList;
        [JsonProperty] public List<string> DanFormulas = new List<string>();
        [JsonProperty] public List<string> Magics = new List<string>();

        public GongDef Gong => string.IsNullOrEmpty(GongName) || PracticeMgr.Instance == null ? null : PracticeMgr.Instance.GetGongDef(GongName);

        public bool IsZhuJi => GongStateLevel >= 2;

        /// <summary>The stage counted from the first one of 炼气 (1 and up).</summary>
        public int LogicStage => Mathf.Max(1, (GongStateLevel - 1) * 3 + Stage + 1);

        public float AgeAddion => AgeAddions[Mathf.Clamp(GongStateLevel, 0, MAXLEVEL)];

        public float LingAddion => LingAddions[Mathf.Clamp(GongStateLevel, 0, MAXLEVEL)];

        /// <summary>Practice a stage takes: 100 at the first, three times more a realm, plus half a stage.</summary>
        public float StageNeed => 100f * Mathf.Pow(3f, Mathf.Max(0, GongStateLevel - 1)) * (1f + Stage * 0.5f);

        /// <summary>Ling a breakthrough from this realm spends.</summary>
        public float NeckLing => 60f * Mathf.Pow(2f, GongStateLevel + 1);

        public void AddPractice(float v)
        {
            if (v <= 0f || TouchNeck || GongStateLevel >= MAXLEVEL && Stage >= 2)
                return;
            Value += v;
            if (IsZhuJi)
                ZhuJiValue += v * 0.1f;
            while (!TouchNeck && Value >= StageNeed)
            {
                if (GongStateLevel == 0)
                {
                    Value -= StageNeed;
                    GongStateLevel = 1;
                }
                else if (Stage < 2)
                {
                    Value -= StageNeed;
                    Stage++;
                }
                else
                {
                    Value = StageNeed;
                    TouchNeck = GongStateLevel < MAXLEVEL;
                    break;
                }
            }
        }

        public void AddZhuJi(float v)
        {
            ZhuJiValue = Mathf.Max(0f, ZhuJiValue + v);
        }

        public void AddTreeExp(float v)
        {
            TreeExp = Mathf.Max(0f, TreeExp + v);
        }

        /// <summary>Insight an esoterica of the difficulty needs: 100 per point, more for the less intelligent.</summary>
        public float GetTreeExpNeed(float difficulty)
        {
            return difficulty * 100f * (1.5f - Mathf.Clamp(Mgr.Intelligence, 0f, 10f) / 10f);
        }

        /// <summary>
        /// The breakthrough at the neck: it spends NeckLing and succeeds when the npc holds that
        /// much; a failure costs half the practice of the stage. god: the breakthrough of the
        /// divine sense, which raises GodLevel instead. A practice place halves the ling needed.
        /// </summary>
        public bool BrokenNeck(bool god, BuildingThing place)
        {
            Npc me = Mgr.me;
            float cost = NeckLing * (place != null ? 0.5f : 1f);
            if (god)
            {
                if (me.LingV < cost)
                    return false;
                me.AddLing(-cost);
                GodLevel++;
                return true;
            }
            if (!TouchNeck)
                return false;
            if (me.LingV < cost)
            {
                me.AddLing(-me.LingV);
                Value *= 0.5f;
                TouchNeck = false;
                return false;
            }
            float rest = me.LingV - cost;
            me.AddLing(-cost);
            GongStateLevel++;
            Stage = 0;
            Value = 0f;
            TouchNeck = false;
            if (GongStateLevel == 3)
                GoldLevel = Mathf.Clamp(1 + (int)(rest / cost * 4f + Mgr.me.Needs.GetNeedLevel(g_emNeedType.MindState)), 1, 9);
            if (EventMgr.Instance != null)
                EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, me);
            return true;
        }

        /// <summary>A called fighter: realm from its grade, plevel stages on, add of a stage done.</summary>
        public void SetGrade(int grade, int plevel, float add)
        {
            if (string.IsNullOrEmpty(GongName) && PracticeMgr.Instance != null)
            {
                var gs = PracticeMgr.Instance.GetAllGongName();
                if (gs.Count > 0)
                    GongName = gs[World.RandomRange(0, gs.Count)];
            }
            GongStateLevel = Mathf.Clamp(grade + 1, 1, MAXLEVEL);
            Stage = Mathf.Clamp(plevel, 0, 2);
            Value = StageNeed * Mathf.Clamp01(add);
            if (GongStateLevel >= 3)
                GoldLevel = Mathf.Clamp(1 + plevel, 1, 9);
        }

        /// <summary>A new disciple without a gong takes one its school knows (any gong if it knows none) and starts at 炼气.</summary>
        public void TakeGong()
        {
            if (string.IsNullOrEmpty(GongName) && PracticeMgr.Instance != null)
            {
                var gs = Mgr.me.IsPlayerThing && SchoolMgr.Instance != null && SchoolMgr.Instance.GongList.Count > 0 ? SchoolMgr.Instance.GongList : PracticeMgr.Instance.GetAllGongName();
                if (gs.Count > 0)
                    GongName = gs[World.RandomRange(0, gs.Count)];
            }
            GongStateLevel = Mathf.Max(1, GongStateLevel);
        }

        #region master and apprentices
        /// <summary>Asks to become master's apprentice: it waits until it has gone to the master, who takes it.</summary>
        public void PreApprentice(BuildingThing place, Npc master)
        {
            if (master == null || master == Mgr.me)
                return;
            WaitMasterID = master.ID;
            Mgr.me.AddCommand("Apprentice", master);
        }

        public bool IsWaitReceive()
        {
            return WaitMasterID > 0;
        }

        public void CancelApprentice()
        {
            WaitMasterID = 0;
            Mgr.me.RemoveCommand("Apprentice");
        }
        #endregion

        #region esoterica, insight, magic
        public bool LearnedEsoterical(string id)
        {
            return EsotericaList != null && EsotericaList.Contains(id);
        }

        public bool CanBeTeach(string id)
        {
            return !LearnedEsoterical(id);
        }

        /// <summary>Learns an esoterica (a manual read or a teaching): its template's effects, scaled, become properties.</summary>
        public bool LearnEsoterica(string id)
        {
            var data = EsotericaMgr.Instance.GetEsoterica(id);
            if (data == null || LearnedEsoterical(id))
                return false;
            if (EsotericaList == null)
                EsotericaList = new List<string>();
            EsotericaList.Add(id);
            var tmp = EsotericaMgr.Instance.GetEsotericaTemplate(data.TID);
            if (tmp != null && tmp.Effects != null)
            {
                foreach (var e in tmp.Effects)
                    Mgr.ModifierProperty(e.Name, e.AddV * data.Scale, e.AddP * data.Scale, e.BAddV * data.Scale, e.BAddP * data.Scale);
            }
            return true;
        }

        /// <summary>Learns a node of the insight tree for the insight its esoterica needs.</summary>
        public bool LearnTree(string name)
        {
            var def = PracticeMgr.Instance.SkillTree.GetDef(name);
            var data = def != null ? EsotericaMgr.Instance.GetSysEsoterica(def.Esoteriac) : null;
            if (data == null || LearnedTree.Contains(name) || TreeExp < GetTreeExpNeed(data.Difficulty))
                return false;
            TreeExp -= GetTreeExpNeed(data.Difficulty);
            LearnedTree.Add(name);
            LearnEsoterica(def.Esoteriac);
            return true;
        }

        public bool CheckMagic(string name)
        {
            return Magics.Contains(name);
        }
        #endregion

        /// <summary>
        /// How well the npc's five base stats meet the gong's element needs (same order): the
        /// part of the needs met, 0..1; 1 for a gong with no needs.
        /// </summary>
        public static float GetFiveBaseEfficiency(GongDef gong, Npc npc)
        {
            if (gong == null)
                return 0f;
            int[] need = gong.GetFiveBaseNeed();
            float have = 0f, want = 0f;
            for (int i = 0; i < need.Length; i++)
            {
                if (need[i] <= 0)
                    continue;
                want += need[i];
                have += Mathf.Min(need[i], npc.PropertyMgr.BaseData.GetValue((g_emNpcBasePropertyType)i));
            }
            return want > 0f ? have / want : 1f;
        }

        /// <summary>Ling held becomes practice, 2 a second, at the gong's efficiency and the npc's potential.</summary>
        public void Step(float dt)
        {
            Npc me = Mgr.me;
            GongDef gong = Gong;
            if (gong == null || TouchNeck || me.LingV <= 0f)
                return;
            float v = Mathf.Min(me.LingV, 2f * dt);
            me.AddLing(-v);
            AddPractice(v * (0.5f + GetFiveBaseEfficiency(gong, me)) * (0.5f + Potential * 0.25f));
        }
    }
}
