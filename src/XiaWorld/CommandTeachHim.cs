namespace XiaWorld
{
    /// <summary>On a master: go to the student (TargetID, Pos) and teach him the secret WorkParam3.</summary>
    public class CommandTeachHim : Command
    {
        protected override void Init(object[] objs)
        {
            TargetID = objs.Length > 0 && objs[0] is int id ? id : 0;
            WorkParam3 = objs.Length > 1 && objs[1] != null ? objs[1].ToString() : null;
        }

        public override bool IsValid()
        {
            return base.IsValid() && Target is Npc him && !him.IsDeath;
        }

        public override void OnDone(Npc npc)
        {
            NpcPractice p = (Target as Npc).PropertyMgr.Practice;
            if (!p.LearnTree(WorkParam3))
                p.LearnEsoterica(WorkParam3);
        }
    }
}
