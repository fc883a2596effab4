/*
 * Drops an "Item_Shit" item at the owner's tile at random intervals while active.
 */
using XiaWorld;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public class Modifier_Item_Laxative : ModifierBase
    {
        [JsonProperty]
        private float t;

        protected override void OnEnter()
        {
        }

        protected override void OnLeave()
        {
        }

        protected override void OnStep(float dt)
        {
            t += dt;
            // RandomRange is called again on every step, so the threshold changes from frame to
            // frame. The drop happens once the accumulated time beats any draw of 30 to 150.
            if (t >= World.RandomRange(30, 150))
            {
                t = 0f;
                // Author is set to the owner's name before the item is placed on the map.
                ItemThing itemThing = ThingMgr.Instance.AddItemThing(0, "Item_Shit", Mgr.me.map, 1);
                itemThing.Author = Mgr.me.GetName();
                Mgr.me.map.DropItem(itemThing, Mgr.me.Key);
            }
        }
    }
}
