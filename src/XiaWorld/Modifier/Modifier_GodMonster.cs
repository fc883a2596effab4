/*
 * When the modifier ends on an NPC the player does not own, the NPC is flagged to leave the map.
 */
using XiaWorld;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Modifier_GodMonster : ModifierBase
    {
        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
			if (!Mgr.me.IsPlayerThing)
			{
				Mgr.me.AddSpecialFlag(g_emNpcSpecailFlag.FLAG_ANIMAL_LEAVEMAP, 1);
			}
		}

        protected override void OnStep(float dt)
        {
        }
    }
}
