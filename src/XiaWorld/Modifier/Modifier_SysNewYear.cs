/*
 * Every 6 time units, shows an effect at the owner's position for 5 seconds.
 */
using XiaWorld;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Modifier_SysNewYear : ModifierBase
    {
        /// <summary>
        /// Not serialized, so the timer restarts at 0 after loading.
        /// </summary>
        private float dd;

        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
        }

        protected override void OnStep(float dt)
        {
            dd += dt;
            if (dd >= 6f)
            {
                EffectPool.Instance.GetEffect(100005, Mgr.me.Pos, 5f);
                dd = 0f;
            }
        }
    }
}
