namespace XiaWorld
{
    /// <summary>
    /// On an Npc: break through its bottleneck at the grid key (Pos), in the building there if
    /// any (the target); JobBrokenNeck does it.
    /// </summary>
    public class CommandBrokenNeck : Command
    {
        public override int WorkKey
        {
            get { return Key; }
        }

        public override bool Touch
        {
            get { return false; }
        }

        public override JobBase MakeJob()
        {
            return JobMgr.Instance.CreateJob("JobBrokenNeck", this);
        }
    }
}
