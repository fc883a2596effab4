using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>The game's fixed tables and the small rules built on them.</summary>
    public static class GameDefine
    {
        /// <summary>Element (by int) that feeds the one at the index: Tu→Jin, Shui→Mu, Jin→Shui, Mu→Huo, Huo→Tu.</summary>
        public static readonly int[] ReverseElementBornMap = { 0, 5, 3, 1, 2, 4, 6 };

        /// <summary>Element (by int) that overcomes the one at the index: Huo→Jin, Jin→Mu, Tu→Shui, Shui→Huo, Mu→Tu.</summary>
        public static readonly int[] ReverseElementContraryMap = { 0, 4, 1, 5, 3, 2, 6 };

        /// <summary>Npc.Needs.GetNeedLevel(MindState) 0 (worst) .. 4 (best): refining success bonus and its name.</summary>
        public static readonly float[] MindState2Refining = { -0.3f, -0.1f, 0f, 0.1f, 0.2f };

        public static readonly string[] MindState2Txt = { "崩溃", "低落", "平稳", "愉悦", "空明" };

        /// <summary>The chance, 0..1, that npc refines an item of the rate: what the picking shows and the work rolls.</summary>
        public static float RefiningRate(Npc npc, int rate)
        {
            return Mathf.Clamp(0.6f - 0.4f * rate + 0.1f * npc.PropertyMgr.SkillData.GetSkillLevel(g_emNpcSkillType.Manual) + MindState2Refining[npc.Needs.GetNeedLevel(g_emNeedType.MindState)] + npc.GetProperty("FabaoMake_SuccessRateAddV"), 0f, 1f);
        }

        /// <summary>
        /// Map.CallEnemies by power level: total power min, max, top grade, special members, their
        /// level cap, their bonus percent, ling per year of age.
        /// </summary>
        public static readonly List<int[]> mapPowerLevel2Data = new List<int[]>
        {
            new[] { 2, 4, 0, 0, 0, 0, 0 },
            new[] { 4, 8, 1, 0, 0, 0, 0 },
            new[] { 8, 16, 1, 1, 2, 10, 1 },
            new[] { 15, 30, 2, 1, 3, 20, 2 },
            new[] { 30, 60, 2, 2, 4, 30, 3 },
            new[] { 60, 120, 3, 2, 5, 40, 5 },
            new[] { 120, 240, 4, 3, 6, 50, 8 },
        };

        static readonly Color[] RateColors =
        {
            Color.white, new Color(0.3f, 0.85f, 0.3f), new Color(0.3f, 0.55f, 1f),
            new Color(0.75f, 0.35f, 1f), new Color(1f, 0.6f, 0.1f), Color.red,
        };

        /// <summary>Fight power of an npc of gong grade level: 1 at 0 (Map.AddGodAnimal calls one with power 1), three times more a grade; 0 below 0.</summary>
        public static int GetNpcGongPower(int level)
        {
            return level < 0 ? 0 : Mathf.RoundToInt(Mathf.Pow(3f, level));
        }

        /// <summary>Colour of a rate: two rates a colour, white to red.</summary>
        public static Color GetRateColor(int rate)
        {
            return RateColors[Mathf.Clamp(rate / 2, 0, RateColors.Length - 1)];
        }

        public static int GetSchoolMaxNpc(int level)
        {
            return 8 + 4 * Mathf.Max(0, level);
        }

        public static string BindUBBColor(Color c, string txt)
        {
            return string.Format("[color=#{0}]{1}[/color]", GameUlt.Color2HtmlString(c), txt);
        }

        /// <summary>Game time as days and hours (a day is 600 s, an hour 25 s).</summary>
        public static string Time2String(float second)
        {
            int s = Mathf.Max(0, Mathf.RoundToInt(second));
            int day = s / 600;
            int hour = s % 600 / 25;
            if (day > 0)
                return hour > 0 ? string.Format("{0}天{1}时", day, hour) : day + "天";
            return hour > 0 ? hour + "时" : "不足一时";
        }

        /// <summary>A backstory with {Name} and {Ta} filled in for the npc.</summary>
        public static string GetFixedStory(Npc npc, string story)
        {
            if (string.IsNullOrEmpty(story))
                return story;
            return story.Replace("{Name}", npc.GetName()).Replace("{Ta}", npc.Sex == g_emNpcSex.Female ? "她" : "他");
        }

        /// <summary>The cost lines of a recipe: its items, the stuff it takes, its work.</summary>
        public static string GetBeMadeTip(ThingDef.BeMadeData bm)
        {
            if (bm == null)
                return "";
            StringBuilder sb = new StringBuilder("所需材料:");
            if (bm.CostItems != null)
            {
                foreach (var c in bm.CostItems)
                {
                    ThingDef d = ThingMgr.Instance.GetDef(g_emThingType.Item, c.Name);
                    sb.AppendFormat(" {0}x{1}", d != null ? d.ThingName : c.Name, c.Count);
                }
            }
            if (bm.CostStuffCount > 0 && bm.StuffCategories != null)
                sb.AppendFormat(" {0}x{1}", string.Join("/", bm.StuffCategories), bm.CostStuffCount);
            if (bm.WorkLoad > 0)
                sb.AppendFormat("\n工作量:{0:F0}", bm.WorkLoad);
            return sb.ToString();
        }

        /// <summary>
        /// One damage drawn from the pack (by Weight) hits a random body part of its kind, its
        /// size scaled by scale; from is kept as the wound's source; a fight hit is told to the player.
        /// </summary>
        public static void RandomDamage(Npc npc, List<NpcDamagePackUnit> damages, float scale, string from, bool fight = false)
        {
            if (npc == null || damages == null || damages.Count == 0 || npc.IsDeath)
                return;
            float total = 0f;
            foreach (var u in damages)
                total += u.Weight;
            float r = World.RandomRange(0f, total);
            NpcDamagePackUnit unit = damages[damages.Count - 1];
            foreach (var u in damages)
            {
                r -= u.Weight;
                if (r <= 0f)
                {
                    unit = u;
                    break;
                }
            }
            var part = npc.PropertyMgr.BodyData.RandomPart(unit.Part);
            if (part == null)
                return;
            var d = npc.AddDamage(part.def.Name, unit.Damage, unit.Value * scale, fight);
            if (d != null)
                d.From = from;
        }
    }
}
