namespace XiaWorld
{
    /// <summary>On an Npc: go to the item (Pos), pick it up and equip it (a manual is learned).</summary>
    public class CommandEquipItem : Command
    {
        public override bool IsValid()
        {
            return base.IsValid() && Target is ItemThing item && item.IsValid;
        }

        public override void OnDone(Npc npc)
        {
            npc.Equip.EquipItem(((ItemThing)Target).Split(1));
        }
    }
}
