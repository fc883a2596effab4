namespace XiaWorld
{
    /// <summary>
    /// The work of a building's "MakeItem" command: go to the building and work its
    /// ProduceMachine until no task is left.
    /// </summary>
    public class JobMakeItem : JobBase
    {
        protected override void OnBegin()
        {
            BuildingThing b = cmd.Thing as BuildingThing;
            GoTo(b.Key, true);
            AddToil((t, dt) =>
            {
                if (!cmd.IsValid() || !b.CMDLock.Lock(Name, npc))
                    return -1;
                b.ProduceMachine.Work(npc, dt * WorkSpeed);
                t.Progress = b.ProduceMachine.Progress;
                return b.ProduceMachine.GetTaskCount() == 0 ? 1 : 0;
            });
            AddToil((t, dt) =>
            {
                cmd.FinishCommand(false);
                return 1;
            });
        }

        protected override void OnEnd(bool fail)
        {
            BuildingThing b = cmd.Thing as BuildingThing;
            if (b != null && b.CMDLock.GetLocker(Name) == npc)
                b.CMDLock.FixNpcJobLock(Name);
        }
    }
}
