namespace XiaWorld
{
    /// <summary>On an Npc: go to the item (Pos) and eat one of it.</summary>
    public class CommandEatItem : Command
    {
        public override bool IsValid()
        {
            return base.IsValid() && Target is ItemThing item && item.IsValid && item.Count > 0;
        }

        public override void OnDone(Npc npc)
        {
            ItemThing item = (ItemThing)Target;
            npc.EatItem(item);
        }
    }
}
