/*
 * A carry command whose target is the grave building. Init takes the building from the first
 * argument, CarryTo sends the carrier to the building's cell key, and PutDown removes the carried
 * thing from the world.
 */
using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>On a corpse: carry it to the grave building (Building) and bury it there.</summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommandBuryMe : CommandCarry
    {
        protected override void Init(object[] objs)
        {
            // If the first argument is missing or not a Thing, TargetID is left unchanged.
            if (objs.Length > 0 && objs[0] is Thing t)
                TargetID = t.ID;
        }

        public Thing Building
        {
            get { return Target; }
        }

        public override bool IsValid()
        {
            // Valid only while the command is unfinished and both the carried thing and the
            // building exist and are valid.
            return !Finished && Thing != null && Thing.IsValid && Building != null && Building.IsValid;
        }

        public override int CarryTo(Npc npc)
        {
            // Returns 0 when the building is gone.
            return Building != null ? Building.Key : 0;
        }

        public override void PutDown(Npc npc, Thing t)
        {
            ThingMgr.Instance.RemoveThing(t);
        }
    }
}
