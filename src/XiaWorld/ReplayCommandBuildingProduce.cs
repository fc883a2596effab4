/*
 * Records one change to a building's production queue, either adding a task or removing the task
 * at an index. The record is written as the building ID, task index and remove flag, and when
 * replayed it looks the building up and applies the same change.
 */
using System.IO;

namespace XiaWorld
{
    public class ReplayCommandBuildingProduce : ReplayData
    {
        private int m_nBuildingID;
        private int m_nTaskIndex;
        private bool m_bIsRemove;
        
        public ReplayCommandBuildingProduce()
        {
        }

        public ReplayCommandBuildingProduce(int id, int index, bool remove) : base(g_emReplayDataType.BuildingProduce)
        {
            m_nBuildingID = id;
            m_nTaskIndex = index;
            m_bIsRemove = remove;
        }

        public override void Do()
        {
            // The building is looked up by ID only when Do runs, so it must exist at that point of
            // the replay.
            var build = ThingMgr.Instance.FindThingByID(m_nBuildingID) as BuildingThing;
            if (m_bIsRemove)
            {
                build.ProduceMachine.RemoveTask(m_nTaskIndex, true);
            }
            else
            {
                build.ProduceMachine.AddTask(m_nTaskIndex);
            }
        }

        protected override void OnRead(BinaryReader br)
        {
            // Fields are read in the same order OnWrite writes them.
            m_nBuildingID = br.ReadInt32();
            m_nTaskIndex = br.ReadInt32();
            m_bIsRemove = br.ReadBoolean();
        }

        protected override void OnWrite(BinaryWriter bw)
        {
            bw.Write(m_nBuildingID);
            bw.Write(m_nTaskIndex);
            bw.Write(m_bIsRemove);
        }
    }
}
