/*
 * Does nothing on enter, leave or step; it is the class named by ModifierDef._Base.
 */
using XiaWorld;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Modifier_Normal : ModifierBase
    {
        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
        }

        protected override void OnStep(float dt)
        {
        }
    }
}
