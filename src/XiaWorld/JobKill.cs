namespace XiaWorld
{
    /// <summary>
    /// Goes to the target (Params[0]) and fights it until it dies: a target that can't act is
    /// finished off, one that can is fought through the fight body.
    /// </summary>
    public class JobKill : JobBase
    {
        protected override void OnBegin()
        {
            Thing target = GetParam<Thing>(0, cmd != null ? cmd.Thing : null);
            if (target == null)
                return;
            GoTo(() => target.IsDeath || !target.IsValid ? npc.Key : target.Key, true);
            AddToil((t, dt) =>
            {
                if (target.IsDeath || !target.IsValid)
                    return 1;
                if (!IsTouch(npc.Key, target.Key))
                {
                    // it moved away: follow it again
                    ToilIndex--;
                    return 0;
                }
                Npc n = target as Npc;
                if (n != null && !n.CanDoAction)
                {
                    t.Progress = t.Time;
                    if (t.Time >= 1f)
                        n.PropertyMgr.BodyData.Kill();
                }
                else if (!npc.FightBody.IsFighting)
                    npc.FightWith(target);
                return 0;
            });
            if (cmd != null)
            {
                AddToil((t, dt) =>
                {
                    cmd.OnDone(npc);
                    cmd.FinishCommand(false);
                    return 1;
                });
            }
        }
    }
}
