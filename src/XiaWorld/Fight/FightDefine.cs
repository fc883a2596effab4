/*
 * Holds the static fight tables and helpers. These are the named target-selection rules (each with
 * display text, a target type and, for automatic kinds, a scoring function), the hit sounds per
 * weapon kind, the base values and display formats per fabao property, and range constants.
 * FitFightRelation filters targets by camp, and GetHitSound picks a random sound. GetSkillDesc
 * builds a skill's description by looking up its SelectType in SelectHelpers and scaling numbers
 * by the caster's properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld.Fight
{
    public class FightDefine
    {
        /// <summary>
        /// One selection rule. Con is left null for the manual and fixed kinds; only AllNpc,
        /// LowLing and Nearest set it.
        /// </summary>
        public class SelectHelper
        {
            public string Desc;
            public g_emFightSkillTargetType Type;
            public Func<FightBody, FightBody, float> Con;
        }
        //自动选择法术对象 (N,C) => 返回一个得分 参数依次为施法者N，被选择者C
        public static Dictionary<string, SelectHelper> SelectHelpers = new Dictionary<string, SelectHelper>
        {
            {
                "Self",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.Self,
                     Desc = "自己",
                }
            },
            {
                "Target",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.Target,
                     Desc = "默认目标",
                }
            },
            {
                "SelectThing",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.Thing,
                     Desc = "手选单位",
                }
            },
            {
                "SelectPoint",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.Point,
                     Desc = "手选目标点",
                }
            },
            {
                "SelectArea",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.Area,
                     Desc = "手选目标范围",
                }
            },
            {
                "AllNpc",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.AllNpc,
                     Desc = "所有可见目标",
                     Con = (m,t)=>
                     {
                        // Scores 1 for a valid target that is fighting or of the Wisdom race type,
                        // and 0 otherwise, so it acts as a yes/no filter rather than a ranking.
                        if(t.FB_IsVaild(m.Npc, true)&&(t.IsFighting || (t.Npc!=null &&  t.Npc.Race.RaceType== g_emNpcRaceType.Wisdom ))) return 1f;
                        return 0f;
                     }
                }
            },
            {
                "LowLing",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.AutoThing,
                     Desc = "灵气最低的目标",
                     Con = (m,t)=>
                     {
                        // Lower LingV gives a higher score: LingV 100 scores 999899 and LingV 300
                        // scores 999699. Targets that are neither fighting nor Wisdom score 0.
                        if(t.IsFighting || t.Npc.Race.RaceType== g_emNpcRaceType.Wisdom )
                            return 999999f-t.BindThing.LingV;
                        return 0;
                     }
                }
            },
            {
                "Nearest",new SelectHelper
                {
                     Type = g_emFightSkillTargetType.AutoThing,
                     Desc = "距离最近的目标",
                     Con = (m,t)=>
                     {
                        // Closer targets score higher, using squared grid distance: a squared
                        // distance of 25 scores 999974 and one of 100 scores 999899.
                        if(t.IsFighting || t.Npc.Race.RaceType== g_emNpcRaceType.Wisdom )
                        return 999999f-GridMgr.Inst.sqrDistance(m.BindThing.Key,t.BindThing.Key);
                        return 0;
                     }
                }
            }
        };
        /// <summary>
        /// Glove has a fourth entry, so GetHitSound picks from four sounds there and from three for
        /// the other kinds.
        /// </summary>
        public static Dictionary<g_emWeaponKind, string[]> WeaponHitSound = new Dictionary<g_emWeaponKind, string[]>
        {
            { g_emWeaponKind.None,new string[]{ "Sound/Fight/ks1","Sound/Fight/ks2","Sound/Fight/ks3" } },
            { g_emWeaponKind.Sword,new string[]{ "Sound/Fight/dao1","Sound/Fight/dao2","Sound/Fight/dao3" } },
            { g_emWeaponKind.Spear,new string[]{ "Sound/Fight/qiang1","Sound/Fight/qiang2","Sound/Fight/qiang3" } },
            { g_emWeaponKind.Glove,new string[]{ "Sound/Fight/ks1","Sound/Fight/ks2","Sound/Fight/ks3","Sound/Fight/shoutao1" } },
            { g_emWeaponKind.Double,new string[]{ "Sound/Fight/chui1","Sound/Fight/chui2","Sound/Fight/chui3" } }
        };
        public const float MISSILE_KEEPTIME = 60.0f;
        public const float FABAO_ATTACKRANGE= 50f;//战斗飞宝攻击距离
        public const float FIGHTSKILL_ATTACKRANGE = 50f;//战斗技能基础距离
        public const int FABAO_BEATTCKCOUNT = 2;
        /// <summary>
        /// Base values per property for fight fabaos; the two tables below hold only Scale and
        /// MoveSpeed.
        /// </summary>
        public static Dictionary<g_emFaBaoP, float> FightFaBaoBaseP = new Dictionary<g_emFaBaoP, float>
        {
            {g_emFaBaoP.AttackPower,30f },//攻击力
            {g_emFaBaoP.LingRecover,80f},//灵气恢复速度
            {g_emFaBaoP.MaxLing,350f},//法宝灵气值
            {g_emFaBaoP.FlySpeed,8f},//飞行速度
            {g_emFaBaoP.RotSpeed,120f}, //每秒角度
            {g_emFaBaoP.KnockBackResistance,0.5f},//击退抵抗
            {g_emFaBaoP.KnockBackAddition,0.5f},
            {g_emFaBaoP.TailLenght,7f },//拖尾长度
            {g_emFaBaoP.Scale,1f },//体积
            {g_emFaBaoP.AttackRate,0.5f },
        };
        public static Dictionary<g_emFaBaoP, float> FlyFaBaoBaseP = new Dictionary<g_emFaBaoP, float>
        {
            {g_emFaBaoP.Scale,1f },//体积
            {g_emFaBaoP.MoveSpeed,1f },
        };
        public static Dictionary<g_emFaBaoP, float> TreasureFabaoBaseP = new Dictionary<g_emFaBaoP, float>
        {
            {g_emFaBaoP.Scale,1f },//体积
        };
        /// <summary>
        /// N0 and N1 give fixed decimals, while P0 and P1 show the value as a percentage, so a
        /// KnockBackResistance of 0.5 displays as 50%.
        /// </summary>
        public static Dictionary<g_emFaBaoP, string> TxtFabaoP = new Dictionary<g_emFaBaoP, string>
        {
            {g_emFaBaoP.AttackPower,"法宝威力 : {0:N0}" },
            {g_emFaBaoP.MaxLing,"灵气容量 : {0:N0}" },
            {g_emFaBaoP.LingRecover,"回灵速度 : {0:N1}/秒" },
            {g_emFaBaoP.FlySpeed,"飞行速度 : {0:N1}米/秒"},
            {g_emFaBaoP.RotSpeed,"转弯速度 : {0:N0}度/秒" },
            {g_emFaBaoP.AttackRate,"攻击间隔 : {0:N1}秒"},
            {g_emFaBaoP.KnockBackResistance,"击退抵抗 : {0:P0}" },
            {g_emFaBaoP.KnockBackAddition,"击退强度 : {0:P0}"},
            {g_emFaBaoP.Scale,"体积 : {0:P0}"},
            {g_emFaBaoP.TailLenght,"拖尾长度 : {0:N1}米" },
            {g_emFaBaoP.MoveSpeed,"飞行速度 : {0:P1}"},
        };
        /// <summary>
        /// Dead or invalid targets fail first. Enemy skills need different camps, Friendly skills
        /// need the same camp, and any other TargetCamp accepts either.
        /// </summary>
        public static bool FitFightRelation(Thing c, Thing t, FightSkillDef skill)
        {
            if (t.IsDeath || !t.IsValid) return false;
            if (skill.TargetCamp == g_emFightSkillTargetTeam.Enemy && c.Camp == t.Camp) return false;
            if (skill.TargetCamp == g_emFightSkillTargetTeam.Friendly && c.Camp != t.Camp) return false;
            return true;
        }
        public static string GetHitSound(g_emWeaponKind kind)
        {
            string[] audios = null;
            // A kind missing from the table returns null, and callers then play no sound.
            if (!WeaponHitSound.TryGetValue(kind, out audios))
                return null;

            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length-1.
            return audios[UnityEngine.Random.Range(0, audios.Length)];
        }
        public static string GetSkillDesc(string name, Npc npc = null)
        {
            string descText = string.Empty;
            var skillDef = FightMgr.Instance.SkillTemplate.GetDef(name);
            // The indexer throws if SelectType names no entry in SelectHelpers.
            var selectHelper = SelectHelpers[skillDef.SelectType];
            // Placeholders are filled out of order: name, camp {4}, target type {3}, cost {1},
            // interval {2}. With an npc, cost and interval are scaled by one plus a property:
            // LingCost 50 with NpcFight_SpellLingCostAddP 0.2 shows 60. Any TargetCamp other than
            // Friendly prints the enemy text.
            descText = string.Format("{0}\n目标阵营：{4}\n目标类型：{3}\n消耗灵气：{1:N0}点\n施法间隔：{2:F1}秒\n",
                skillDef.DisplayName,
                npc == null? skillDef.LingCost : skillDef.LingCost*(1f+npc.GetProperty("NpcFight_SpellLingCostAddP")),
                npc == null ? skillDef.CD : skillDef.CD * (1f + npc.GetProperty("NpcFight_SpellCoolDownAddP")),
                selectHelper.Desc,
                skillDef.TargetCamp != g_emFightSkillTargetTeam.Friendly?"敌方":"友方");
            // The radius and duration lines appear only when their values are positive.
            if (skillDef.Radius > 0)
                descText += string.Format("作用半径：{0:F1}米\n", skillDef.Radius);
            if (skillDef.Value2 > 0)
                descText += string.Format("持续时间：{0:F1}秒\n", skillDef.Value2);
            // Kinds not listed here add no effect text.
            switch (skillDef.Kind)
            {
                case g_emFightSkillKind.Damage:
                    // Power is multiplied by the property itself, not one plus it: Value 100 with
                    // NpcFight_SpellPowerAddP 1.5 shows 150.
                    descText += string.Format("对目标造成{0:F0}点灵气伤害",
                        skillDef.Value* ((npc == null) ? 1f : npc.GetProperty("NpcFight_SpellPowerAddP")));
                    break;
                case g_emFightSkillKind.Fabao:
                    // Value is read as a fraction, so 0.25 shows as 25%. Fabao, Sheild and Skill
                    // all do this and ignore the npc.
                    descText += string.Format("增强法宝威力{0:P0}", skillDef.Value);
                    break;
                case g_emFightSkillKind.Health:
                    descText += string.Format("回复目标{0:F0}点灵气", skillDef.Value* ((npc == null) ? 1f : npc.GetProperty("NpcFight_SpellPowerAddP")));
                    break;
                case g_emFightSkillKind.Sheild:
                    descText += string.Format("提高护体金光强度{0:P0}", skillDef.Value);
                    break;
                case g_emFightSkillKind.Skill:
                    descText += string.Format("强化术法伤害{0:P0}", skillDef.Value);
                    break;
            }
            return descText;
        }
    }
}
