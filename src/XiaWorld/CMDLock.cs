using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>Which NPC holds which job on a building (job name → NPC ID).</summary>
    public class CMDLock
    {
        public Dictionary<string, int> m_mapLocks = new Dictionary<string, int>();

        public bool Lock(string job, Npc npc)
        {
            if (m_mapLocks.TryGetValue(job, out int id) && id != npc.ID && ThingMgr.Instance.FindThingByID(id) != null)
                return false;
            m_mapLocks[job] = npc.ID;
            return true;
        }

        public Npc GetLocker(string job)
        {
            return m_mapLocks.TryGetValue(job, out int id) ? ThingMgr.Instance.FindThingByID(id) as Npc : null;
        }

        /// <summary>Frees the job's lock once its command is gone, so the next order can be taken.</summary>
        public void FixNpcJobLock(string job)
        {
            m_mapLocks.Remove(job);
        }
    }
}
