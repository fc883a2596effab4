namespace XiaWorld
{
    /// <summary>On an Npc waiting for its master (TargetID): go to the master, who takes it as an apprentice.</summary>
    public class CommandApprentice : Command
    {
        public override bool IsValid()
        {
            return base.IsValid() && Target is Npc master && !master.IsDeath;
        }

        public override void OnDone(Npc npc)
        {
            NpcPractice p = npc.PropertyMgr.Practice;
            p.MasterID = TargetID;
            p.WaitMasterID = 0;
            ((Npc)Target).PropertyMgr.Practice.ApprenticeList.Add(npc.ID);
        }
    }
}
