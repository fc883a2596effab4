namespace XiaWorld
{
    /// <summary>
    /// On an Npc: go to the item (Pos) and eat one of it. One that can't act is fed: another
    /// carries one of the item to it, as CommandBagCarryItem carries one to a bag, and it eats it.
    /// </summary>
    public class CommandEatItem : CommandBagCarryItem
    {
        protected override void Init(object[] objs)
        {
            base.Init(objs);
            if (!((Npc)Thing).CanDoAction)
            {
                Self = false;
                WorkKind = g_emBehaviourWorkKind.Carry;
            }
        }

        public override bool IsValid()
        {
            return base.IsValid() && Target is ItemThing item && item.IsValid && item.Count > 0;
        }

        public override void PutDown(Npc npc, Thing t)
        {
            ((Npc)Thing).EatItem((ItemThing)t);
        }

        public override void OnDone(Npc npc)
        {
            ItemThing item = (ItemThing)Target;
            npc.EatItem(item);
        }
    }
}
