namespace XiaWorld
{
    /// <summary>
    /// The body taking of a RobBodyLow / RobBodyHigh command: go to the body, cast for five
    /// seconds, then RobBody. Params[0]: 1 = the high form.
    /// </summary>
    public class JobRobBody : JobBase
    {
        protected override void OnBegin()
        {
            Npc body = cmd.Target as Npc;
            GoTo(() => body.Key, true);
            Wait(5f, "dazuo");
            AddToil((t, dt) =>
            {
                if (!cmd.IsValid())
                    return -1;
                cmd.FinishCommand(false);
                RobBody(npc, body, GetParam(0, 0));
                return 1;
            });
        }

        // from's soul takes to's body: to becomes from (it stands still a moment), from's old
        // body is left a corpse.
        public static void RobBody(Npc from, Npc to, int level)
        {
            to.JobEngine.BeginJobImmediately(JobMgr.Instance.CreateJob("JobFaceIdle", null, null, 10f, "夺舍"));
            to.BeRobBody(from, level);
            if (!from.IsCorpse)
                from.ChangeToCorpse(updateBag: false);
        }
    }
}
