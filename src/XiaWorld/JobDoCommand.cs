namespace XiaWorld
{
    /// <summary>
    /// The job of most commands: walk to the command's spot, work until the command says it is
    /// done (progress shown), then its effect and FinishCommand. An Npc's own command it can't
    /// carry out (no way there, its target gone) is given up.
    /// </summary>
    public class JobDoCommand : JobBase
    {
        protected override void OnBegin()
        {
            if (cmd.WorkKey > 0)
                GoTo(() => cmd.WorkKey, cmd.Touch);
            AddToil((t, dt) =>
            {
                if (!cmd.IsValid())
                    return -1;
                bool done = cmd.DoWork(npc, dt * WorkSpeed);
                t.Progress = cmd.Progress;
                if (!done)
                    return 0;
                cmd.OnDone(npc);
                cmd.FinishCommand(false);
                return 1;
            });
        }

        protected override void OnEnd(bool fail)
        {
            if (fail && !Interrupted && cmd.Self)
                cmd.FinishCommand(true);
        }
    }
}
