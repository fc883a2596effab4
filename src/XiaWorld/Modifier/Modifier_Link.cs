/*
 * Holds a forward link (Link) and a back link (Follow) by NPC ID, so NPCs carrying a
 * "SysNewYearLink" modifier form a chain. GetLink resolves the forward ID and clears it once the
 * target is invalid, off the map or dead. SetLink writes both directions. GetLastLink walks
 * forward links until a modifier's GetLink returns null, and returns the NPC reached. Lookups go
 * through the "SysNewYearLink" modifier name, so each NPC in the chain must carry it as a
 * Modifier_Link.
 */
using XiaWorld;
using Newtonsoft.Json;

namespace XiaWorld.Modifier
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class Modifier_Link : ModifierBase
    {
        [JsonProperty]
        public int Link;

        [JsonProperty]
        public int Follow;

        /// <summary>
        /// Clearing Link here means later calls skip the lookup and report no link.
        /// </summary>
        public Npc GetLink()
        {
            Npc npc = ThingMgr.Instance.FindThingByID(Link) as Npc;
            if (npc == null || !npc.IsValid || !npc.AtG || npc.IsDeath)
            {
                Link = 0;
                return null;
            }
            return npc;
        }

        /// <summary>
        /// An invalid target leaves both Link and the target's Follow unchanged.
        /// </summary>
        public void SetLink(Npc npc)
        {
            if (npc == null || !npc.IsValid || !npc.AtG || npc.IsDeath)
            {
                return;
            }
            Link = npc.ID;
            Modifier_Link linkModifier = npc.PropertyMgr.FindModifier("SysNewYearLink") as Modifier_Link;
            linkModifier.Follow = Mgr.me.ID;
        }

        /// <summary>
        /// Returns the owner when there is no live link. Otherwise it steps from NPC to NPC; for
        /// A→B→C with C unlinked, it returns C. Each GetLink call along the way also clears dead
        /// links it meets.
        /// </summary>
        public Npc GetLastLink()
        {
            Npc me = Mgr.me;
            if (Link <= 0)
            {
                return me;
            }
            Npc link = GetLink();
            if (link == null)
            {
                return me;
            }
            Modifier_Link linkModifier = link.PropertyMgr.FindModifier("SysNewYearLink") as Modifier_Link;
            while (linkModifier != null)
            {
                if (linkModifier.GetLink() == null)
                {
                    break;
                }
                link = linkModifier.GetLink();
                linkModifier = (link.PropertyMgr.FindModifier("SysNewYearLink") as Modifier_Link);
            }
            return link;
        }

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
