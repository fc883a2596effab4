using Newtonsoft.Json;

namespace XiaWorld
{
    /// <summary>
    /// On a building with a bag (item shelf, the Zhen): carry the target item into it
    /// (Bag.AddBegItem makes it, with the item, the count and the tag the item is marked with).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommandBagCarryItem : CommandCarry
    {
        [JsonProperty] public string Tag;

        protected override void Init(object[] objs)
        {
            if (objs.Length > 0 && objs[0] is Thing t)
                TargetID = t.ID;
            CarryCount = objs.Length > 1 && objs[1] is int n ? n : 1;
            Tag = objs.Length > 2 ? objs[2] as string : null;
        }

        public override bool IsValid()
        {
            return !Finished && Thing != null && Thing.IsValid && Target != null && Target.IsValid;
        }

        public override Thing CarryThing
        {
            get { return Target; }
        }

        public override int CarryTo(Npc npc)
        {
            return Thing != null ? Thing.Key : 0;
        }

        public override Thing Take(Npc npc)
        {
            ItemThing item = ((ItemThing)Target).Split(CarryCount);
            item.PickUp();
            return item;
        }

        public override void PutDown(Npc npc, Thing t)
        {
            Thing.Bag.AddItem((ItemThing)t);
        }

        protected override void OnFinish(bool fail)
        {
            if (!string.IsNullOrEmpty(Tag) && Target != null)
                Target.RemoveCommand(Tag, fail);
        }
    }
}
