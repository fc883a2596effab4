/*
 * Every 300 time units, deals a random 0.1–0.5 "JieNanHuangu" damage to one randomly chosen bone
 * part of the owner.
 */
using XiaWorld;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Modifier_JieNanHuangu : ModifierBase
    {
        /// <summary>
        /// The large start value makes the first step deal damage at once. Because it is
        /// serialized, a loaded save keeps its progress toward the next hit.
        /// </summary>
        [JsonProperty]
        private float t = 999999f;

        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
        }

        protected override void OnStep(float dt)
        {
            t += dt;
            if (t >= 300f)
            {
                t = 0f;
                NpcBodyData.NpcBodyPart bone = Mgr.me.PropertyMgr.BodyData.RandomPart(g_emBodyPartKind.Bone);
                // RandomPart can return null, for example when no bone part is available, and then
                // that tick does nothing.
                if (bone != null)
                {
                    Mgr.me.PropertyMgr.BodyData.AddDamage(bone, "JieNanHuangu", World.RandomRange(0.1f, 0.5f));
                }
            }
        }
    }
}
