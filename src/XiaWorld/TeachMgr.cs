/*
 * Records which guide task ids are finished, without duplicates, and carries that list in and out
 * of the game save.
 */
using System.Collections.Generic;
using XiaWorld.SaveLoad;

namespace XiaWorld
{
    /// <summary>
    /// The newbee guide's tasks: FinishTask marks one done (once), kept with the world's save.
    /// </summary>
    public class TeachMgr : IManagerModule
    {
        public static TeachMgr Instance { get; private set; }

        List<int> m_lisFinished = new List<int>();

        public override void Init()
        {
            Instance = this;
        }

        public void FinishTask(int id)
        {
            if (m_lisFinished.Contains(id))
                return;
            m_lisFinished.Add(id);
            // A repeated id returns above, so this is logged once per task.
            KLog.Dbg("TeachTask finished:{0}", id);
        }

        public override void Save(SL_GAME data)
        {
            // Saves a copy, so later finishes do not change data already handed to the save.
            data.TeachTasks = new List<int>(m_lisFinished);
        }

        public override System.Collections.IEnumerator Load(SL_GAME data)
        {
            // The loaded list is taken as it is, with no copy and no duplicate check; a missing
            // list starts empty.
            m_lisFinished = data.TeachTasks ?? new List<int>();
            yield break;
        }

        public override void Destroy()
        {
            Instance = null;
        }
    }
}
