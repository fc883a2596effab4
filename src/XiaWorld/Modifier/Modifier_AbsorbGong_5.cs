/*
 * Feeds practice to one disciple each second from the modifier's owner. OnStep keeps a one-second
 * timer in t. On each tick it looks up the disciple by npcid and ends the modifier if that
 * disciple is gone, dead or no longer a disciple, or if the owner has disciple rank. Otherwise it
 * grants practice and tree experience scaled by the owner's charisma and mood. The day field also
 * adds "Gong_TaHua_Self1" to the disciple once each time the world day count changes.
 */
using Newtonsoft.Json;
using XiaWorld;

namespace XiaWorld.Modifier
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Modifier_AbsorbGong_5 : ModifierBase
    {
        [JsonProperty]
        public int npcid;

        [JsonProperty]
        public int day;

        /// <summary>
        /// Starts at 1 so the first OnStep already reaches the threshold. It is not serialized, so
        /// it restarts at 1 after a load.
        /// </summary>
        private float t = 1f;

        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
        }

        protected override void OnStep(float dt)
        {
            t += dt;
            if (t >= 1f)
            {
                t = 0f;
                Npc npc = ThingMgr.Instance.FindThingByID(npcid) as Npc;
                if (npc == null || npc.IsDeath || !npc.AtG || !npc.IsDisciple || Mgr.me.Rank == g_emNpcRank.Disciple)
                {
                    IsVaild = false;
                    return;
                }
                if (!npc.IsHide)
                {
                    // The mood factor is how far RealMoodValue lies outside the 60–160 band, and
                    // never less than 1. With charisma 10 and mood 200 it is max(40, -140, 1) =
                    // 40, giving 10*40*0.007 = 2.8. At mood 100 it is 1, giving 0.07.
                    float gain = Mgr.me.PropertyMgr.Charisma * UnityEngine.Mathf.Max(Mgr.me.PropertyMgr.MoodData.RealMoodValue - 160f, 60f - Mgr.me.PropertyMgr.MoodData.RealMoodValue, 1f) * 0.007f;
                    npc.PropertyMgr.Practice.AddPractice(gain);
                    npc.PropertyMgr.Practice.AddTreeExp(gain);

                }
                // The first tick only records the current day, so no bonus is given on the day the
                // modifier starts.
                if (day == 0)
                {
                    day = Mgr.me.world.DayCount;
                    return;
                }
                if (day != Mgr.me.world.DayCount)
                {
                    day = Mgr.me.world.DayCount;
                    npc.AddModifier("Gong_TaHua_Self1");
                }
            }
        }
    }
}
