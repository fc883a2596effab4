using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using XiaWorld.SaveLoad;

namespace XiaWorld.Fight
{
    /// <summary>
    /// The fabao let out of their items: each stays by its owner, and while the owner fights a
    /// target within FightDefine.FABAO_ATTACKRANGE it flies at it and strikes every AttackRate
    /// seconds. A fabao whose owner or item is gone is put away.
    /// </summary>
    public class FabaoMgr : IManagerModule
    {
        [JsonObject(MemberSerialization.OptIn)]
        public class FaBao
        {
            [JsonProperty]
            public int ItemID, OwnerID;
            [JsonProperty]
            public g_emFaBaoMode Mode;
            [JsonProperty]
            public float X, Y, AtkCD;

            public float GetP(g_emFaBaoP p)
            {
                float v;
                FightDefine.FightFaBaoBaseP.TryGetValue(p, out v);
                return v;
            }
        }

        public List<FaBao> Fabaos = new List<FaBao>();

        /// <summary>
        /// Lets out the fabao of an item for its owner (the same one again if it is out), at the
        /// grid key given, or by the owner when it is 0.
        /// </summary>
        public FaBao CreateFaBao(ItemThing item, Npc owner, int key, g_emFaBaoMode mode)
        {
            FaBao fb = Fabaos.Find(f => f.ItemID == item.ID);
            if (fb == null)
            {
                Vector3 pos = key > 0 ? GridMgr.Inst.Grid2Postion(key) : owner.ViewPos;
                fb = new FaBao { ItemID = item.ID, X = pos.x, Y = pos.y };
                Fabaos.Add(fb);
            }
            fb.OwnerID = owner.ID;
            fb.Mode = mode;
            return fb;
        }

        public override void Step(float dt)
        {
            for (int i = Fabaos.Count - 1; i >= 0; i--)
            {
                FaBao fb = Fabaos[i];
                Npc owner = ThingMgr.Instance.FindThingByID(fb.OwnerID) as Npc;
                Thing item = ThingMgr.Instance.FindThingByID(fb.ItemID);
                if (owner == null || owner.IsDeath || !owner.IsValid || item == null || !item.IsValid)
                {
                    Fabaos.RemoveAt(i);
                    continue;
                }
                FightBody target = owner.FightBody != null ? owner.FightBody.Target : null;
                if (target != null && (!target.FB_IsVaild(owner, false) || Vector3.Distance(owner.ViewPos, target.BindThing.ViewPos) > FightDefine.FABAO_ATTACKRANGE))
                {
                    target = null;
                }
                Vector3 to = target != null ? target.BindThing.ViewPos : owner.ViewPos;
                bool there = MissileMgr.FlyTo(ref fb.X, ref fb.Y, to, fb.GetP(g_emFaBaoP.FlySpeed) * dt);
                fb.AtkCD -= dt;
                if (target == null || !there || fb.AtkCD > 0f)
                {
                    continue;
                }
                fb.AtkCD = fb.GetP(g_emFaBaoP.AttackRate);
                float dmg = fb.GetP(g_emFaBaoP.AttackPower) * (1f + owner.GetProperty("NpcFight_FabaoPowerAddP"));
                if (target.BindThing.ReduceDamage(dmg, owner, g_emElementKind.None, g_emDamageSource.None) && target.Npc != null)
                {
                    GameDefine.RandomDamage(target.Npc, FightMgr.Instance.GetFightDamages_Fabao(), 1, owner.GetName() + "的" + item.GetName(), true);
                }
                target.BeHit(owner.FightBody, null);
            }
        }

        public override void Save(SL_GAME data)
        {
            data.Fabaos = Fabaos;
        }

        public override IEnumerator Load(SL_GAME data)
        {
            Fabaos = data.Fabaos ?? new List<FaBao>();
            yield break;
        }

        public override void Destroy()
        {
            Fabaos.Clear();
        }
    }
}
