namespace XiaWorld
{
    /// <summary>
    /// Carry work (CommandCarry and its kinds): go to the thing, pick it up, take it where the
    /// command says and put it down there. Broken off, the thing is dropped where the NPC stands.
    /// </summary>
    public class JobCarry : JobBase
    {
        private Thing carried;

        protected override void OnBegin()
        {
            CommandCarry c = (CommandCarry)cmd;
            Thing thing = c.CarryThing;
            int to = 0;
            GoTo(() => thing.Key, !(thing is ItemThing));
            AddToil((t, dt) =>
            {
                if (!cmd.IsValid() || !thing.AtG || (to = c.CarryTo(npc)) <= 0)
                    return -1;
                t.Progress = t.Time / cmd.WorkTime;
                if (t.Time < cmd.WorkTime)
                    return 0;
                carried = c.Take(npc);
                return 1;
            });
            GoTo(() => to, cmd is CommandBagCarryItem || cmd is CommandBuryMe);
            AddToil((t, dt) =>
            {
                Thing held = carried;
                carried = null;
                c.PutDown(npc, held);
                cmd.FinishCommand(false);
                return 1;
            });
        }

        protected override void OnEnd(bool fail)
        {
            if (carried != null && carried.IsValid)
            {
                if (carried is ItemThing item)
                    npc.map.DropItem(item, npc.Key, false, true);
                else
                    carried.SetPostion(npc.Key);
            }
        }
    }
}
