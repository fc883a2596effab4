namespace XiaWorld
{
    /// <summary>
    /// A walker waiting for help (Params[0]: the help type): it stays until
    /// someone helps, takes it in or sends it off (its WaitHelping flag is cleared), or a day
    /// passes; then it leaves the map.
    /// </summary>
    public class JobWaitHelp : JobBase
    {
        public int HelpType;

        public override bool CanInterrupt
        {
            get { return false; }
        }

        protected override void OnBegin()
        {
            HelpType = GetParam(0, 0);
            // the walker's buttons go by the help it waits for (1: help or persuade, 2 and 3: take in)
            npc.SetSpecialFlag(g_emNpcSpecailFlag.HelperType, HelpType);
            AddToil((t, dt) =>
            {
                t.Progress = t.Time / 600f;
                if (!npc.HasSpecialFlag(g_emNpcSpecailFlag.WaitHelping))
                    return 1;
                return t.Time >= 600f ? -1 : 0;
            });
        }

        protected override void OnEnd(bool fail)
        {
            if (fail && npc.IsValid && npc.HasSpecialFlag(g_emNpcSpecailFlag.WaitHelping))
            {
                npc.RemoveSpecialFlag(g_emNpcSpecailFlag.WaitHelping);
                npc.LeaveMap();
            }
        }
    }
}
