/*
 * Gives a thing its fighting behaviour, which its owner drives by calling Step every frame. Only
 * the camp, the timers, the skills, the pending cast and the target's ID are saved; the thing, the
 * FightMgr membership and the target object are rebuilt at run time. A cast runs from CastSkill,
 * which spends ling and starts the skill's cooldown, to DoCast after the cast time, which picks a
 * body and hands the skill to FightMgr.MissileMgr. Melee needs no missile: Step applies damage at
 * once and calls BeHit on the target, so the target can fight back.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace XiaWorld.Fight
{
    /// <summary>
    /// The fighting part of a thing (Npc.FightBody). It is listed in FightMgr under its Camp once
    /// bound to its thing with a camp other than None (Bind after a load; Destroy takes it out).
    /// Its owner steps it each frame: it keeps a target, strikes it in reach with the melee skill,
    /// finishes the skill being cast, and with AutoNext picks the nearest enemy when it has none.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FightBody
    {
        /// <summary>
        /// The skill def used for every melee blow, and the greatest ViewPos distance at which a
        /// blow can land.
        /// </summary>
        public const string MELEE_SKILL = "NormalAttack";
        public const float MELEE_RANGE = 1.5f;

        /// <summary>
        /// Not saved; after a load it is set again through Bind.
        /// </summary>
        public Thing BindThing;
        public Npc Npc => BindThing as Npc;

        [JsonProperty("Camp")]
        private g_emFightCamp _Camp;
        /// <summary>
        /// Whether FightMgr holds this body. It is not saved, so it is false after a load until
        /// Bind adds the body again.
        /// </summary>
        private bool Joined;

        [JsonProperty]
        public bool AutoNext, IsAttacker, CantStop;
        //AttackWait: seconds an attacker waits before it seeks targets; AttackTime: seconds it attacks then
        [JsonProperty]
        public float AttackWait, AttackTime, RunAway;
        [JsonProperty]
        public List<string> Skills = new List<string>();
        /// <summary>
        /// Seconds left per skill. Entries are removed at zero, so a missing name means the skill
        /// is ready.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, float> SkillCD = new Dictionary<string, float>();
        /// <summary>
        /// The skill waiting out its cast time; while it is set, CastSkill refuses any other cast.
        /// </summary>
        [JsonProperty]
        public SkillCastData Casting;
        /// <summary>
        /// CastWait is the seconds until Casting goes off; MeleeCD is the seconds until the next
        /// blow, reset to 1 after each blow.
        /// </summary>
        [JsonProperty]
        public float CastWait, MeleeCD;
        /// <summary>
        /// Only the target's thing ID is saved; _Target caches the body it resolves to.
        /// </summary>
        [JsonProperty]
        private int TargetID;
        private FightBody _Target;

        /// <summary>
        /// Used when loading; Bind must be called afterwards to attach the thing and join FightMgr.
        /// </summary>
        public FightBody()
        {
        }

        public FightBody(Thing thing, g_emFightCamp camp = g_emFightCamp.None)
        {
            _Camp = camp;
            Bind(thing);
        }

        public void Bind(Thing thing)
        {
            BindThing = thing;
            // Joins only once, only with a real camp, and only while FightMgr exists; otherwise a
            // later Bind or camp change tries again.
            if (!Joined && _Camp != g_emFightCamp.None && FightMgr.Instance != null)
            {
                FightMgr.Instance.AddFightBody(this);
                Joined = true;
            }
        }

        public void Destroy()
        {
            // The target and any pending cast are cleared before the body leaves FightMgr.
            InterruptFight();
            if (Joined && FightMgr.Instance != null)
            {
                FightMgr.Instance.RemoveFightBody(this);
            }
            Joined = false;
        }

        public g_emFightCamp Camp
        {
            get { return _Camp; }
            set
            {
                g_emFightCamp old = _Camp;
                if (old == value)
                {
                    return;
                }
                // If FightMgr has gone, the body counts as not joined, so the calls below never
                // touch a null manager.
                Joined = Joined && FightMgr.Instance != null;
                // Moving to None takes the body out of FightMgr.
                if (Joined && value == g_emFightCamp.None)
                {
                    FightMgr.Instance.RemoveFightBody(this);
                    Joined = false;
                }
                _Camp = value;
                // A joined body that moves between real camps stays joined; FightMgr.ChangeCamp
                // gets the old camp.
                if (Joined)
                {
                    FightMgr.Instance.ChangeCamp(this, old);
                }
                else if (BindThing != null)
                {
                    Bind(BindThing);
                }
            }
        }

        public FightBody Target
        {
            get
            {
                // Resolves a loaded ID on first read; if the thing is gone or has no fight body,
                // the ID is cleared so the lookup is not repeated.
                if (_Target == null && TargetID > 0)
                {
                    Thing t = ThingMgr.Instance.FindThingByID(TargetID);
                    _Target = t != null ? t.FightBody : null;
                    if (_Target == null)
                    {
                        TargetID = 0;
                    }
                }
                return _Target;
            }
            set
            {
                _Target = value;
                // A target with no bound thing stores ID 0, so it is lost across a save.
                TargetID = value != null && value.BindThing != null ? value.BindThing.ID : 0;
            }
        }

        /// <summary>
        /// Reads through Target, so it can resolve a saved ID.
        /// </summary>
        public bool IsFighting => Target != null;

        /// <summary>
        /// Whether this body can be fought by attacker (any when null): alive and valid, not the
        /// attacker itself, on the attacker's map; when visible is asked, not hidden either.
        /// </summary>
        public bool FB_IsVaild(Npc attacker, bool visible)
        {
            if (BindThing == null || !BindThing.IsValid || BindThing.IsDeath)
            {
                return false;
            }
            // With no attacker, the self and same-map checks are skipped.
            if (attacker != null && (attacker == BindThing || attacker.map != BindThing.map))
            {
                return false;
            }
            // With visible false a hidden body still counts; Step uses that to keep a target it
            // already has, and FindNext asks for visible bodies.
            return !visible || !BindThing.IsHide;
        }

        public void FightWith(Thing t)
        {
            // Null, the body's own thing, or a thing with no fight body all clear the target.
            Target = t != null && t != BindThing ? t.FightBody : null;
        }

        public void InterruptFight()
        {
            Target = null;
            Casting = null;
        }

        public void AddSkill(string name)
        {
            // Duplicate names and names with no skill def are ignored.
            if (!Skills.Contains(name) && FightMgr.Instance.GetSkillDef(name) != null)
            {
                Skills.Add(name);
            }
        }

        public float GetSkillCD(string name)
        {
            float cd;
            // TryGetValue leaves 0 for a missing name, so a skill with no entry reads as ready.
            SkillCD.TryGetValue(name, out cd);
            return cd;
        }

        /// <summary>
        /// Starts casting a skill this body has at a thing (or the grid key): refused while another
        /// is cast, during its CD or without the ling it costs. It goes off after its cast time.
        /// </summary>
        public bool CastSkill(string name, Thing t, int key = 0)
        {
            FightSkillDef def = FightMgr.Instance.GetSkillDef(name);
            Npc npc = Npc;
            // Refused on an unknown or unlearned skill, a cast already pending, a running
            // cooldown, or an unbound body.
            if (def == null || !Skills.Contains(name) || Casting != null || GetSkillCD(name) > 0f || BindThing == null)
            {
                return false;
            }
            // The ling cost is scaled by 1 plus the caster's NpcFight_SpellLingCostAddP; e.g. a
            // LingCost of 10 with 0.2 costs 12.
            float cost = def.LingCost * (npc == null ? 1f : 1f + npc.GetProperty("NpcFight_SpellLingCostAddP"));
            // A cost of zero or less is never blocked by a lack of ling.
            if (cost > 0f && BindThing.LingV < cost)
            {
                return false;
            }
            // Ling and the cooldown are taken when the cast starts, so a cast that later finds no
            // target still costs both.
            BindThing.AddLing(-cost);
            SkillCD[name] = FightMgr.Instance.GetSkillCD(def, npc);
            // The target key is the thing's cell when a thing is given, else the key that was
            // passed in.
            Casting = new SkillCastData { Skill = name, TargetKey = t != null ? t.Key : key, Thing = t };
            CastWait = FightMgr.Instance.GetSkillCastTime(name, npc);
            // A cast time of zero fires the skill within this call.
            if (CastWait <= 0f)
            {
                DoCast();
            }
            return true;
        }

        private void DoCast()
        {
            SkillCastData c = Casting;
            // Casting is cleared before firing, so a new cast may start at once.
            Casting = null;
            FightSkillDef def = FightMgr.Instance.GetSkillDef(c.Skill);
            // The helper picked by the def's SelectType gives the kind of target and, through Con,
            // a score for each candidate.
            FightDefine.SelectHelper helper = FightDefine.SelectHelpers[def.SelectType];
            FightBody target = null;
            switch (helper.Type)
            {
                case g_emFightSkillTargetType.Self:
                    target = this;
                    break;
                case g_emFightSkillTargetType.Target:
                    target = Target;
                    break;
                case g_emFightSkillTargetType.Thing:
                    target = c.Thing != null ? c.Thing.FightBody : null;
                    break;
                case g_emFightSkillTargetType.AllNpc:
                case g_emFightSkillTargetType.AutoThing:
                    // Searches every camp within FIGHTSKILL_ATTACKRANGE for the highest Con score
                    // among the bodies FitFightRelation allows; only scores above 0 count, so no
                    // target may be found.
                    float best = 0f;
                    foreach (g_emFightCamp camp in System.Enum.GetValues(typeof(g_emFightCamp)))
                    {
                        foreach (FightBody b in FightMgr.Instance.GetFightBodyByRadius(camp, BindThing.ViewPos, FightDefine.FIGHTSKILL_ATTACKRANGE))
                        {
                            float s = FightDefine.FitFightRelation(BindThing, b.BindThing, def) ? helper.Con(this, b) : 0f;
                            if (s > best)
                            {
                                best = s;
                                target = b;
                            }
                        }
                    }
                    break;
            }
            // Point and Area skills fly to the cast's key with no target body; every other kind is
            // dropped when no target was found.
            bool atpoint = helper.Type == g_emFightSkillTargetType.Point || helper.Type == g_emFightSkillTargetType.Area;
            if (target != null || atpoint)
            {
                FightMgr.Instance.MissileMgr.Shoot(this, def, atpoint ? null : target, c.Key);
            }
        }

        /// <summary>
        /// A hostile strike at this body (a blow, a damage skill, a fabao): raises FightBodyBeHit
        /// (objs: this body, the skill or null, the attacker), and a body with no fight that is not
        /// running away turns on its attacker.
        /// </summary>
        public void BeHit(FightBody attacker, FightSkillDef skill)
        {
            // Ignores a null attacker, a hit from itself, and any skill that is not a damage
            // skill; a null skill counts as hostile.
            if (attacker == null || attacker == this || (skill != null && skill.Kind != g_emFightSkillKind.Damage))
            {
                return;
            }
            if (EventMgr.Instance != null)
            {
                EventMgr.Instance.EventTrigger(g_emEvent.FightBodyBeHit, BindThing, this, skill, attacker.BindThing);
            }
            // Things that are not Npcs always turn on their attacker; an Npc does so only when it
            // can act.
            if (Target == null && RunAway <= 0f && (Npc == null || Npc.CanDoAction))
            {
                Target = attacker;
            }
        }

        public void Step(float dt)
        {
            if (BindThing == null || BindThing.IsDeath)
            {
                return;
            }
            if (SkillCD.Count > 0)
            {
                // Loops over a copy of the keys, because changing a dictionary while enumerating
                // it throws.
                foreach (string s in new List<string>(SkillCD.Keys))
                {
                    // Counts down in place; e.g. 0.3 left with dt 0.5 gives -0.2, and the entry is
                    // removed.
                    if ((SkillCD[s] -= dt) <= 0f)
                    {
                        SkillCD.Remove(s);
                    }
                }
            }
            // MeleeCD never goes below zero.
            MeleeCD = Mathf.Max(0f, MeleeCD - dt);
            if (RunAway > 0f)
            {
                RunAway -= dt;
                // While running away, casting, attack timers, targeting and melee all wait.
                return;
            }
            if (Casting != null)
            {
                // A pending cast blocks seeking and melee until it goes off.
                if ((CastWait -= dt) <= 0f)
                {
                    DoCast();
                }
                return;
            }
            // An attacker still in its AttackWait does not seek new targets, but it still fights a
            // target it already has.
            bool seek = AutoNext;
            if (IsAttacker)
            {
                if (AttackWait > 0f)
                {
                    AttackWait -= dt;
                    seek = false;
                }
                else if (AttackTime > 0f && (AttackTime -= dt) <= 0f)
                {
                    IsAttacker = AutoNext = false;
                    InterruptFight();
                    return;
                }
            }
            Npc npc = Npc;
            FightBody t = Target;
            // A target is kept only while it stays valid against this Npc; a hidden target is
            // still kept.
            if (t != null && !t.FB_IsVaild(npc, false))
            {
                Target = t = null;
            }
            if (t == null && seek)
            {
                Target = t = FindNext();
            }
            // Bodies that are not Npcs never move or strike; they only keep a target.
            if (t == null || npc == null || !npc.CanDoAction)
            {
                return;
            }
            // Out of reach, the Npc moves toward the target's cell each frame instead of striking.
            if (Vector3.Distance(BindThing.ViewPos, t.BindThing.ViewPos) > MELEE_RANGE)
            {
                npc.FightMove(t.BindThing.Key);
                return;
            }
            if (MeleeCD <= 0f)
            {
                // At most one blow a second. Damage comes first, then BeHit, which may turn the
                // target on this body.
                MeleeCD = 1f;
                FightSkillDef def = FightMgr.Instance.GetSkillDef(MELEE_SKILL);
                FightMgr.Instance.MeleeDamage(t, npc, def);
                t.BeHit(this, def);
            }
        }

        /// <summary>
        /// The nearest valid body of an enemy camp (Enemy against Player and Friend), anywhere for
        /// an attacker, else within FightDefine.FIGHTSKILL_ATTACKRANGE.
        /// </summary>
        private FightBody FindNext()
        {
            FightBody best = null;
            // r starts as the search radius (no limit for an attacker) and shrinks to the nearest
            // distance found so far.
            float r = IsAttacker ? float.MaxValue : FightDefine.FIGHTSKILL_ATTACKRANGE;
            foreach (g_emFightCamp camp in System.Enum.GetValues(typeof(g_emFightCamp)))
            {
                // Skips None and this body's own side: Player and Friend are one side against
                // Enemy, so a body in camp None finds nothing.
                if (camp == g_emFightCamp.None || _Camp == g_emFightCamp.None || (camp == g_emFightCamp.Enemy) == (_Camp == g_emFightCamp.Enemy))
                {
                    continue;
                }
                foreach (FightBody b in FightMgr.Instance.GetFightBodyByRadius(camp, BindThing.ViewPos, r))
                {
                    float d = Vector3.Distance(BindThing.ViewPos, b.BindThing.ViewPos);
                    // d < r both limits the search radius and keeps the nearest body; on a tie the
                    // first one found stays.
                    if (b.FB_IsVaild(Npc, true) && d < r)
                    {
                        r = d;
                        best = b;
                    }
                }
            }
            return best;
        }
    }
}
