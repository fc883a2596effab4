namespace XiaWorld
{
    /// <summary>
    /// On an Npc: paint the charm (item WorkParam2, already in its bag) on the paper item (Pos):
    /// one paper and 200 ling are used up. Cancelled, the charm goes.
    /// </summary>
    public class CommandPaintCharm : Command
    {
        protected override void Init(object[] objs)
        {
            if (objs.Length > 0 && objs[0] is Thing t)
                TargetID = t.ID;
            WorkParam2 = objs.Length > 1 && objs[1] is int id ? id : 0;
        }

        public override bool IsValid()
        {
            return base.IsValid() && Target != null && Target.IsValid;
        }

        public override void OnDone(Npc npc)
        {
            ItemThing paper = (ItemThing)Target;
            paper.ChangeCount(paper.Count - 1);
            npc.AddLing(-200f);
        }

        protected override void OnFinish(bool fail)
        {
            if (fail)
                ThingMgr.Instance.RemoveThing(ThingMgr.Instance.FindThingByID(WorkParam2));
        }
    }
}
