/*
 * Runs the fight system. Init sets the static Instance, loads the FightDef XML damage tables, then
 * initialises the skill template, missile manager and fabao manager. Save, Load, AfterLoad and
 * Destroy forward to those sub-managers in that same order, and Step reaches only missiles and
 * fabaos. It also keeps a list of fight bodies per camp for lookups and derives skill cooldown and
 * cast time from caster properties. It resolves melee hits and skill effects, handing damage to
 * the target's ReduceDamage and to GameDefine.RandomDamage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using XiaWorld.Modifier;
using XiaWorld.SaveLoad;

namespace XiaWorld.Fight
{
    public class FightMgr : IManagerModule
    {
        private KTabObject FightDamage;
        /// <summary>
        /// Filled from XML in InitFightDef; the GetFightDamages methods read its FightDamages
        /// lists.
        /// </summary>
        FightDef FightDef;
        public FightSkilTemplate SkillTemplate = new FightSkilTemplate();
        public MissileMgr MissileMgr = new MissileMgr();
        public FabaoMgr FabaoMgr = new FabaoMgr();

        /// <summary>
        /// Per-camp lists keyed by the camp cast to int. A camp's list is created on the first
        /// AddFightBody for it and is never removed.
        /// </summary>
        private Dictionary<int, List<FightBody>> m_mapFightBodyList = new Dictionary<int, List<FightBody>>();

        public FightMgr()
        {

        }

        public static FightMgr Instance
        {
            get; private set;
        }

        public override void Init()
        {
            // Instance is set first, so it is already available while the sub-managers initialise.
            Instance = this;
            InitFightDef();
            SkillTemplate.Init();
            MissileMgr.Init();
            FabaoMgr.Init();
        }

        private void InitFightDef()
        {
            // On failure the exception is only logged, and FightDef keeps its previous value,
            // which is null on a first Init.
            try
            {
                string content = GFileUtil.ReadTXT("Settings/Fight/FightDef.xml", false);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(FightDef));
                FightDef = (FightDef)xmlSerializer.Deserialize(new StringReader(content));
            }
            catch(Exception ex)
            {
                KLog.Err(ex.ToString());
            }
        }

        public override void Save(SL_GAME data)
        {
            SkillTemplate.Save(data);
            MissileMgr.Save(data);
            FabaoMgr.Save(data);
        }

        /// <summary>
        /// Each sub-manager's load runs to completion before the next starts, in the same order
        /// Save writes them.
        /// </summary>
        public override IEnumerator Load(SL_GAME data)
        {
            yield return SkillTemplate.Load(data);
            yield return MissileMgr.Load(data);
            yield return FabaoMgr.Load(data);
        }

        public override void AfterLoad(SL_GAME data)
        {
            SkillTemplate.AfterLoad(data);
            MissileMgr.AfterLoad(data);
            FabaoMgr.AfterLoad(data);
        }
        /// <summary>
        /// Returns null, not an empty list, for a camp that never had a body added.
        /// </summary>
        public List<FightBody> GetFightBodys(g_emFightCamp camp)
        {
            List<FightBody> list = null;
            m_mapFightBodyList.TryGetValue((int)camp, out list);
            return list;
        }
        public override void Step(float dt)
        {
            MissileMgr.Step(dt);
            FabaoMgr.Step(dt);
        }
        public override void Destroy()
        {
            SkillTemplate.Destroy();
            MissileMgr.Destroy();
            FabaoMgr.Destroy();
            Instance = null;
        }

        public FightSkillDef GetSkillDef(string name)
        {
            return SkillTemplate.GetDef(name);
        }
        public List<NpcDamagePackUnit> GetFightDamages_Fabao()
        {
            return FightDef.FightDamages.FaBao;
        }
        public List<NpcDamagePackUnit> GetFightDamages_Skill()
        {
            return FightDef.FightDamages.Skill;
        }
        public List<NpcDamagePackUnit> GetFightDamages_Element(g_emElementKind kind)
        {
            // Element kinds other than the five listed, including None, return null.
            switch (kind)
            {
                case g_emElementKind.Jin:return FightDef.FightDamages.Jin;
                case g_emElementKind.Mu: return FightDef.FightDamages.Mu;
                case g_emElementKind.Shui: return FightDef.FightDamages.Shui;
                case g_emElementKind.Huo: return FightDef.FightDamages.Huo;
                case g_emElementKind.Tu: return FightDef.FightDamages.Tu;
            }
            return null;
        }
        /// <summary>
        /// There is no duplicate check, so adding the same body twice lists it twice.
        /// </summary>
        public void AddFightBody(FightBody body)
        {
            List<FightBody> camp = null;
            if (!m_mapFightBodyList.TryGetValue((int)body.Camp, out camp))
            {
                camp = new List<FightBody>();
                m_mapFightBodyList[(int)body.Camp] = camp;
            }
            camp.Add(body);
        }
        /// <summary>
        /// AddFightBody files the body under body.Camp, so Camp must already hold the new camp. The
        /// old camp's list is indexed directly and must exist unless oldcamp is None.
        /// </summary>
        public void ChangeCamp(FightBody body, g_emFightCamp oldcamp)
        {
            if (oldcamp != g_emFightCamp.None)
            {
                m_mapFightBodyList[(int)oldcamp].Remove(body);
            }
            AddFightBody(body);
        }
        /// <summary>
        /// Removes the body from the list for its current Camp; a camp with no list makes this a
        /// no-op.
        /// </summary>
        public void RemoveFightBody(FightBody body)
        {
            List<FightBody> camp = null;
            if (!m_mapFightBodyList.TryGetValue((int)body.Camp, out camp))
            {
                return;
            }
            m_mapFightBodyList[(int)body.Camp].Remove(body);
        }

        public float GetSkillCD(FightSkillDef def, Npc npc)
        {
            // CD 10 with NpcFight_SpellCoolDownAddP -0.3 gives 7; a null npc gives the base CD.
            return def.CD * (npc==null?1f: (1f+ npc.GetProperty("NpcFight_SpellCoolDownAddP")));
        }
        public float GetSkillCD(string name, Npc npc)
        {
            FightSkillDef def = GetSkillDef(name);
            return GetSkillCD(def, npc);
        }
        public float GetSkillCastTime(string name, Npc npc)
        {
            FightSkillDef def = GetSkillDef(name);
            // Scales SingTime the same way GetSkillCD scales CD, using NpcFight_SpellCastTimeAddP.
            return def.SingTime * (npc == null ? 1f : (1f + npc.GetProperty("NpcFight_SpellCastTimeAddP")));
        }
        /// <summary>
        /// Resolves one melee attack in order: hit roll, instant kill of a downed NPC, dodge roll,
        /// weapon damage, skill damage, the weapon's attached damage, then a hit sound.
        /// </summary>
        public void MeleeDamage(FightBody Target, Npc npc, FightSkillDef skilldef)
        {
            if (skilldef == null || Target == null || Target.BindThing == null || npc == null) return;

            GameObject effect;

            // The hit effect plays before the validity check, so it shows even when the attack
            // then stops.
            if (skilldef.HitEffect > 0)
                effect = EffectPool.Instance.GetEffect(skilldef.HitEffect, Target.BindThing.ViewHitPos, 5f, false);

            if (Target == null || !Target.FB_IsVaild(npc, false)) return;

            ItemThing weapon = null;
            if (npc != null)
            {
                weapon = npc.Equip.GetWeapon();
            }
            float atkh = npc == null ? 1 : npc.GetProperty("NpcFight_BaseHitChance");
            // Hit chance never drops below 0.3; a NpcFight_BaseHitChance of 0.1 is raised to 0.3.
            atkh = Mathf.Max(0.3f, atkh);
            if (World.RandomRate(atkh))
            {
                float th = 0;
                if (Target.BindThing.ThingType == g_emThingType.Npc)
                {
                    Npc b = Target.BindThing as Npc;
                    // A living target NPC whose health state is neither Normal nor Demon is killed
                    // outright, skipping the dodge roll and damage.
                    if (b != null && b.HealthState != g_emNpcHealthState.Normal && b.HealthState != g_emNpcHealthState.Demon && !b.IsDeath)
                    {
                        b.PropertyMgr.BodyData.Kill();
                        return;
                    }
                    // Non-NPC targets keep th at 0, so they never dodge.
                    th = b.GetProperty("NpcFight_BaseDodgeChance");
                }
                if (!World.RandomRate(th))
                {
                    float dmg;
                    GameObject eff;
                    if (weapon != null)//计算武器法伤
                    {
                        // Damage 20, Rate 2 and a quality value of 1.5 give 20 × 1.3 = 26 before
                        // the 0.8–1.2 roll, so 20.8 to 31.2.
                        dmg = (weapon.def.Item.Equip.Damage) * (1f + weapon.Rate * 0.1f * weapon.GetQualityEquipValue()) * World.RandomRange(0.8f,1.2f);
                        Target.BindThing.ReduceDamage(dmg, npc, g_emElementKind.None, g_emDamageSource.None);                       
                        eff = EffectPool.Instance.GetEffect(10001, Target.BindThing.ViewHitPos,2);
                    }
                    if (Target.BindThing != null && Target.BindThing.ThingType == g_emThingType.Npc)
                    {
                        // Skill damage reaches only NPC targets. Its bonus is a 0–0.2 roll plus
                        // the weapon rate term, and a non-normal weapon's name is passed as the
                        // source.
                        if (Target.BindThing.ReduceDamage(skilldef, npc, World.RandomRange(0f, 0.2f) + (weapon==null?0f:weapon.Rate * 0.1f * weapon.GetQualityEquipValue()), weapon != null && !weapon.IsNormalWeapon ? weapon.GetName() : null))
                        {
                            //武器附带法伤
                            if (weapon != null)
                            {
                                // Damage from the weapon's AtkDamage table is rolled only when the
                                // skill damage call returns true.
                                GameDefine.RandomDamage(Target.BindThing as Npc,weapon.def.Item.Equip.AtkDamage, World.RandomRange(0f, 0.2f) + weapon.Rate * 0.1f * weapon.GetQualityEquipValue(), npc.GetName() + (!weapon.IsNormalWeapon ? "的" + weapon.GetName() : null), true);
                            }
                        }
                    }
                    string sound = FightDefine.GetHitSound(weapon == null ? g_emWeaponKind.None : weapon.def.Item.Equip.WeaponKind);
                    if (!string.IsNullOrEmpty(sound) && npc.view != null)
                    {
                        npc.view.PlayAudio(sound);
                    }
                }
                else
                {
                    // A dodge, like a miss, still calls ReduceDamage with zero damage from this
                    // attacker.
                    Target.BindThing.ReduceDamage(0f, npc, g_emElementKind.None, g_emDamageSource.None);
                }
            }
            else
            {
                Target.BindThing.ReduceDamage(0f, npc, g_emElementKind.None, g_emDamageSource.None);
            }
        }
        /// <summary>
        /// Applies a cast skill's effect to one target by Kind, with no hit or dodge rolls.
        /// </summary>
        public void SkillDamageApply(FightBody Target, Npc npc, FightSkillDef skilldef)
        {
            if (skilldef.HitEffect > 0)
            {
                var effect = EffectPool.Instance.GetEffect(skilldef.HitEffect, Target.BindThing.ViewPos, 5f, false);
            }
            if (skilldef.Kind == g_emFightSkillKind.Damage)
            {
                if (Target.BindThing.ThingType == g_emThingType.Npc)
                {
                    Npc b = Target.BindThing as Npc;
                    // Only Normal health is spared here, so a Demon-state NPC is also killed
                    // outright, unlike in MeleeDamage.
                    if (b != null && b.HealthState != g_emNpcHealthState.Normal && !b.IsDeath)
                    {
                        b.PropertyMgr.BodyData.Kill();
                        return;
                    }
                }
                // The bonus is NpcFight_SpellPowerAddP minus one, so 1.5 gives 0.5. When the call
                // returns true, entries from the general skill table and from the skill's element
                // table are rolled as well.
                if (Target.BindThing.ReduceDamage(skilldef, npc, npc.GetProperty("NpcFight_SpellPowerAddP") - 1f, (string)null))
                {
                    GameDefine.RandomDamage(Target.BindThing as Npc, GetFightDamages_Skill(), 1,string.Format("{0}释放的{1}", npc.GetName(),skilldef.DisplayName), true);
                    GameDefine.RandomDamage(Target.BindThing as Npc, GetFightDamages_Element(skilldef.Element), 1, string.Format("{0}释放的{1}", npc.GetName(), skilldef.DisplayName), true);
                }
                // Fire skills have a 20% chance to start a fire at the target's grid key, provided
                // the target is not flying.
                if (skilldef.Element == g_emElementKind.Huo)
                {
                    if (!(Target.BindThing as Npc).IsFlying)
                    {
                        if (World.RandomRate(0.2f))
                        {
                            if (npc != null)
                            {
                                npc.map.Spread.AddFireAtKey(Target.BindThing.Key, 1, true);
                            }
                        }
                    }
                }
            }
            else if (skilldef.Kind == g_emFightSkillKind.Health)
            {
                // Restores Value times NpcFight_SpellPowerAddP, the same factor GetSkillDesc
                // shows.
                Target.BindThing.AddLing(skilldef.Value*npc.GetProperty("NpcFight_SpellPowerAddP"));
            }
            else if (skilldef.Kind == g_emFightSkillKind.Fabao)
            {
                // The Fabao, Skill and Sheild kinds each add a modifier of strength Value that
                // lasts Value2 and is flagged as a fight modifier.
                ModifierBase mb = (Target.BindThing as Npc).AddModifier("Sys_FabaoPowerAdd", skilldef.Value);
                mb.Duration = skilldef.Value2;
                mb.FightModifier = true;
            }
            else if (skilldef.Kind == g_emFightSkillKind.Skill)
            {
                ModifierBase mb = (Target.BindThing as Npc).AddModifier("Sys_SkillPowerAdd", skilldef.Value);
                mb.Duration = skilldef.Value2;
                mb.FightModifier = true;
            }
            else if (skilldef.Kind == g_emFightSkillKind.Sheild)
            {
                ModifierBase mb = (Target.BindThing as Npc).AddModifier("Sys_SheildPowerAdd", skilldef.Value);
                mb.Duration = skilldef.Value2;
                mb.FightModifier = true;
            }
        }
        /// <summary>
        /// Returns a new list of valid bodies of one camp within distance r of pos, measured to
        /// each body's ViewPos. A body at exactly r is kept, and an unknown camp gives an empty
        /// list.
        /// </summary>
        public List<FightBody> GetFightBodyByRadius(g_emFightCamp camp,Vector3 pos,float r)
        {
            List<FightBody> result = new List<FightBody>();
            List<FightBody> bodies = GetFightBodys(camp);
            if (bodies != null)
            {
                foreach (var body in bodies)
                {
                    if (!body.FB_IsVaild(null, true))
                        continue;
                    if (Vector3.Distance(pos, body.BindThing.ViewPos) > r)
                        continue;
                    result.Add(body);
                }
            }
            return result;
        }
    }
}
