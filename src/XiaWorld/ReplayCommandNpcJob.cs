/*
 * Records turning one kind of work on or off for an NPC, stored by the NPC's ID, and replays it
 * through that NPC's job engine.
 */
using System.IO;

namespace XiaWorld
{
    public class ReplayCommandNpcJob : ReplayData
    {
        private Npc npc;
        private g_emBehaviourWorkKind work;
        private bool enable;

        public ReplayCommandNpcJob()
        {
        }

        public ReplayCommandNpcJob(Npc n, g_emBehaviourWorkKind w, bool e) : base(g_emReplayDataType.NpcJob)
        {
            npc = n;
            work = w;
            enable = e;
        }

        public override void Do()
        {
            npc.JobEngine.ChangeBehaviourEnable(work, enable);
        }


        protected override void OnRead(BinaryReader br)
        {
            var id = br.ReadInt32();
            // The NPC is resolved when the record is read; if the ID is not an Npc, the as cast
            // yields null.
            npc = ThingMgr.Instance.FindThingByID(id) as Npc;
            work = (g_emBehaviourWorkKind) br.ReadInt32();
            enable = br.ReadBoolean();
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            // Only the ID is stored, not the NPC itself.
            bw.Write(npc.ID);
            bw.Write((int) work);
            bw.Write(enable);
        }
    }
}
