/*
 * Once per in-game day, moves the owner's whole ZhuJiValue into a disciple's practice and tree
 * experience. The disciple's validity is checked only when the day changes. A hidden disciple is
 * skipped, but the day still advances.
 */
using XiaWorld;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Modifier_AbsorbGong_6 : ModifierBase
    {
        [JsonProperty]
        public int npcid;

        [JsonProperty]
        public int day;
        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
        }

        protected override void OnStep(float dt)
        {
            // A zero day means no day has been recorded yet, so the first step only stores today.
            if (day == 0)
            {
                day = Mgr.me.world.DayCount;
                return;
            }
            if (day != Mgr.me.world.DayCount)
            {
                day = Mgr.me.world.DayCount;
                Npc npc = ThingMgr.Instance.FindThingByID(npcid) as Npc;
                if (npc == null || npc.IsDeath || !npc.AtG || !npc.IsDisciple || Mgr.me.Rank == g_emNpcRank.Disciple)
                {
                    IsVaild = false;
                    return;
                }
                if (!npc.IsHide)
                {
                    // The NPC's practice and tree experience are raised before AddZhuJi subtracts
                    // the same value. This empties the owner's pool only after it has been read.
                    // With ZhuJiValue 50, the disciple gains 50 of each and the owner drops to 0.
                    npc.PropertyMgr.Practice.AddPractice(Mgr.me.PropertyMgr.Practice.ZhuJiValue);
                    npc.PropertyMgr.Practice.AddTreeExp(Mgr.me.PropertyMgr.Practice.ZhuJiValue);
                    Mgr.me.PropertyMgr.Practice.AddZhuJi(-Mgr.me.PropertyMgr.Practice.ZhuJiValue);
                    Mgr.me.AddMood("AfterAbsorbGong_6");
                    npc.AddModifier("Gong_HunTin_Self");
                }
            }
        }
    }
}
