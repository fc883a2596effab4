/*
 * On leaving, turns a visitor into a friendly joiner without a bed and disables its fog unit,
 * unless Join is set.
 */
using XiaWorld;
using XiaWorld.Fight;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Modifier_Vistor : ModifierBase
    {
        [JsonProperty]
        public bool Join;

        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
            // When Join is true, OnLeave changes nothing.
            if (Join)
            {
                return;
            }
            Mgr.me.ChangeRank(g_emNpcRank.Joiner, true);
            Mgr.me.SetCamp(g_emFightCamp.Friend);
            Mgr.me.SetBed(null);
            if (Mgr.me.view != null)
            {
                Mgr.me.view.fogunit.enabled = false;
            }
        }

        protected override void OnStep(float dt)
        {
        }
    }
}
