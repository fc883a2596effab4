/*
 * Makes its owner defend player NPCs and tracks the TeachFlag progression. While active, a handler
 * on FightBodyBeHit makes the owner fight whoever hit a player NPC. The handler is registered in
 * OnEnter and again in OnAfterLoad for loaded saves, and removed in OnLeave. Leaving also turns
 * the owner into a friendly joiner and starts a coroutine for the farewell talk and event. OnStep
 * raises TeachFlag as the player builds a bonfire, a material workplace and a room.
 */
using System.Collections;
using XiaWorld;
using XiaWorld.Fight;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Modifier_Teacher : ModifierBase
    {
        protected override void OnAfterLoad()
        {
			EventMgr.Instance.RegisterEvent(g_emEvent.FightBodyBeHit, OnFightBodyBeHit);
		}

		/// <summary>
		/// The handler ignores hits unless the owner can act, has a fight body and is not already
		/// fighting, and the hit thing is a player-owned NPC.
		/// </summary>
		private void OnFightBodyBeHit(Thing t, object[] objs)
		{
			if (Mgr.me == null || t == null)
			{
				return;
			}
			if (!Mgr.me.CanDoAction)
			{
				return;
			}
			if (Mgr.me.FightBody == null || Mgr.me.FightBody.IsFighting)
			{
				return;
			}
			if (t.ThingType != g_emThingType.Npc)
			{
				return;
			}
			if (!(t as Npc).IsPlayerThing)
			{
				return;
			}
			Npc attacker = null;
			// Index 2 of the event arguments is taken as the attacker; non-NPC attackers are
			// ignored.
			if (objs[2] is Npc)
			{
				attacker = (objs[2] as Npc);
				Mgr.me.FightWith(attacker);
			}
		}

		protected override void OnEnter()
		{
			EventMgr.Instance.RegisterEvent(g_emEvent.FightBodyBeHit, OnFightBodyBeHit);
		}

		protected override void OnLeave()
		{
			// The handler is removed first, so the rank and camp changes below cannot trigger it.
			EventMgr.Instance.RemoveEvent(g_emEvent.FightBodyBeHit, OnFightBodyBeHit);
			Mgr.me.ChangeRank(g_emNpcRank.Joiner, true, true, true);
			Mgr.me.SetCamp(g_emFightCamp.Friend);
			Mgr.me.SetBed(null);
			if (Mgr.me.view != null)
			{
				Mgr.me.view.fogunit.enabled = false;
			}
			// IsDeath is read now, so the branch reflects whether the owner was dead when the
			// modifier ended.
			GameWatch.Instance.StartMonoCoroutine(TeacherLeave(Mgr.me.IsDeath));
		}

		/// <summary>
		/// Alive, it shows talk 10004 and then triggers event 10025. Dead, it shows talk 10006,
		/// triggers event 10030 and records a KillVIP point. Each event fires only after its talk
		/// finishes.
		/// </summary>
		public IEnumerator TeacherLeave(bool die)
		{
			if (!die)
			{
				yield return Wnd_TalkPanel.ShowTalk("神秘修行者", UILogicMgr.Instance.GetTeacherData(10004));
                GameEventMgr.Instance.TriggerEvent(10025);
			}
			else
			{
				yield return Wnd_TalkPanel.ShowTalk("神秘修行者", UILogicMgr.Instance.GetTeacherData(10006));
				GameEventMgr.Instance.TriggerEvent(10030);
				GameWatch.Instance.BuryingPoint(BuryingPointType.KillVIP, 1);
			}

            yield break;
        }

        protected override void OnStep(float dt)
        {
            //大于等于4不处理 4表示其他都解锁 只剩OK
            int tflag = UnityEngine.Mathf.Abs(Mgr.me.CheckSpecialFlag(g_emNpcSpecailFlag.TeachFlag));

            // Abs makes a stored negative flag count by its size.
            if (tflag >= 4)
            {
                return;
            }

            // The checks run in order and can cascade in one step. Starting from 0 with both a
            // bonfire and a workplace built, tflag becomes 2 and then 3, and a Room area can raise
            // it to 4 in the same call.
            if (tflag < 2 && Mgr.me.world.Warehouse.GetBuildingCount("Bonfire") > 0)
            {
                Mgr.me.SetSpecialFlag(g_emNpcSpecailFlag.TeachFlag, 2);
                tflag = 2;
            }
            if (tflag < 3 && Mgr.me.world.Warehouse.GetBuildingCount("MaterialWorkPlace") > 0)
            {
                Mgr.me.SetSpecialFlag(g_emNpcSpecailFlag.TeachFlag, 3);
                tflag = 3;
            }
            if (tflag < 4)
            {
                if (AreaMgr.Instance.CheckArea((AreaBase a) => a.def.Name == "Room"))
                {
                    Mgr.me.SetSpecialFlag(g_emNpcSpecailFlag.TeachFlag, 4);
                    tflag = 4;
                }
            }
        }
    }
}
