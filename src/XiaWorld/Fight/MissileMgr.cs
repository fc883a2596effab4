/*
 * Moves every skill in flight a fixed distance each frame and applies its damage on arrival. Each
 * missile is saved by IDs and coordinates only, and its caster and target are looked up again
 * every frame. Missiles come from FightBody's casts through Shoot; Step flies them with FlyTo and
 * removes each one before Hit, which damages the direct target and then any bodies within the
 * skill's radius.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using XiaWorld.SaveLoad;

namespace XiaWorld.Fight
{
    /// <summary>
    /// The skills in flight: each flies from its caster to its target body (or to its target
    /// point) and hits there through FightMgr.SkillDamageApply; one not arrived within
    /// FightDefine.MISSILE_KEEPTIME is dropped.
    /// </summary>
    public class MissileMgr : IManagerModule
    {
        /// <summary>
        /// Units per second in ViewPos space.
        /// </summary>
        public const float SPEED = 20f;

        [JsonObject(MemberSerialization.OptIn)]
        public class Missile
        {
            [JsonProperty]
            public string Skill;
            /// <summary>
            /// TargetID 0 marks a missile that flies to the cell TargetKey instead of a body.
            /// </summary>
            [JsonProperty]
            public int CasterID, TargetID, TargetKey;
            [JsonProperty]
            public float X, Y, Life;
        }

        public List<Missile> Missiles = new List<Missile>();

        public void Shoot(FightBody caster, FightSkillDef def, FightBody target, int key)
        {
            Vector3 pos = caster.BindThing.ViewPos;
            // Starts at the caster's view position; a target body must have a bound thing.
            Missiles.Add(new Missile { Skill = def.Name, CasterID = caster.BindThing.ID, TargetID = target != null ? target.BindThing.ID : 0, TargetKey = key, X = pos.x, Y = pos.y });
        }

        public override void Step(float dt)
        {
            // Walks backwards so RemoveAt does not skip the next missile.
            for (int i = Missiles.Count - 1; i >= 0; i--)
            {
                Missile m = Missiles[i];
                m.Life += dt;
                Thing target = m.TargetID > 0 ? ThingMgr.Instance.FindThingByID(m.TargetID) : null;
                // Dropped without a hit when older than the keep time, or when its target body is
                // gone or invalid; a missile aimed at a cell ends only by age.
                if (m.Life > FightDefine.MISSILE_KEEPTIME || (m.TargetID > 0 && (target == null || !target.IsValid)))
                {
                    Missiles.RemoveAt(i);
                    continue;
                }
                // Follows the target's current position every frame, so a moving target is chased.
                Vector3 to = target != null ? target.ViewPos : GridMgr.Inst.Grid2Postion(m.TargetKey);
                // A step of SPEED times dt; e.g. dt 0.05 moves 1 unit.
                if (!FlyTo(ref m.X, ref m.Y, to, SPEED * dt))
                {
                    continue;
                }
                // Removed before Hit, so the missile cannot hit twice.
                Missiles.RemoveAt(i);
                Hit(m, target, to);
            }
        }

        /// <summary>Moves (x, y) toward to by step at most (FabaoMgr's fabao too); true once it is there.</summary>
        public static bool FlyTo(ref float x, ref float y, Vector3 to, float step)
        {
            // Measures the distance on x and y only; z plays no part.
            float d = Vector3.Distance(new Vector3(x, y, 0f), new Vector3(to.x, to.y, 0f));
            if (d <= step)
            {
                x = to.x;
                y = to.y;
                return true;
            }
            // Moves along the unit direction; e.g. from (0,0) toward (3,4) with step 1, d is 5 and
            // the point goes to (0.6,0.8).
            x += (to.x - x) / d * step;
            y += (to.y - y) / d * step;
            return false;
        }

        private void Hit(Missile m, Thing target, Vector3 pos)
        {
            FightSkillDef def = FightMgr.Instance.GetSkillDef(m.Skill);
            Npc caster = ThingMgr.Instance.FindThingByID(m.CasterID) as Npc;
            // If the caster has died or is no longer an Npc, or the skill def is gone, the missile
            // does nothing.
            if (def == null || caster == null || caster.IsDeath)
            {
                return;
            }
            // The direct target is hit only when FitFightRelation allows it for this caster and
            // skill.
            if (target != null && target.FightBody != null && FightDefine.FitFightRelation(caster, target, def))
            {
                FightMgr.Instance.SkillDamageApply(target.FightBody, caster, def);
                target.FightBody.BeHit(caster.FightBody, def);
            }
            // A skill with a positive Radius also hits every allowed body within that radius of
            // the arrival point, in every camp. The direct target is skipped so it is not hit
            // twice.
            if (def.Radius <= 0)
            {
                return;
            }
            foreach (g_emFightCamp camp in Enum.GetValues(typeof(g_emFightCamp)))
            {
                foreach (FightBody body in FightMgr.Instance.GetFightBodyByRadius(camp, pos, def.Radius))
                {
                    if (body.BindThing != target && FightDefine.FitFightRelation(caster, body.BindThing, def))
                    {
                        FightMgr.Instance.SkillDamageApply(body, caster, def);
                        body.BeHit(caster.FightBody, def);
                    }
                }
            }
        }

        public override void Save(SL_GAME data)
        {
            // Hands over the live list itself, not a copy.
            data.Missiles = Missiles;
        }

        public override IEnumerator Load(SL_GAME data)
        {
            // A save with no missile list loads as an empty one.
            Missiles = data.Missiles ?? new List<Missile>();
            yield break;
        }

        public override void Destroy()
        {
            Missiles.Clear();
        }
    }
}
