namespace XiaWorld
{
    /// <summary>RobBodyLow / RobBodyHigh on an Npc: go to the body (TargetID) and take it (JobRobBody).</summary>
    public class CommandRobBody : Command
    {
        protected override void Init(object[] objs)
        {
            TargetID = objs.Length > 0 && objs[0] is int id ? id : 0;
        }

        public override bool IsValid()
        {
            return base.IsValid() && Target is Npc;
        }

        public override JobBase MakeJob()
        {
            return JobMgr.Instance.CreateJob("JobRobBody", this, Name == "RobBodyHigh" ? 1 : 0);
        }
    }
}
