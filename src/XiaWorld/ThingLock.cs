using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>
    /// Counts what commands and jobs have reserved of a thing. FreeCount is the thing's count
    /// (its capacity for a storage space) less what is locked.
    /// </summary>
    public class ThingLock
    {
        Thing owner;
        Dictionary<object, int> m_mapLocks = new Dictionary<object, int>();

        public ThingLock(Thing t)
        {
            owner = t;
        }

        public int LockCount
        {
            get
            {
                int n = 0;
                foreach (var v in m_mapLocks.Values)
                    n += v;
                return n;
            }
        }

        public int FreeCount => owner.LockCapacity - LockCount;

        public bool Lock(object who, int count = 1)
        {
            if (count > FreeCount)
                return false;
            m_mapLocks.TryGetValue(who, out int old);
            m_mapLocks[who] = old + count;
            return true;
        }

        public void UnLock(object who)
        {
            m_mapLocks.Remove(who);
        }

        public void Clear()
        {
            m_mapLocks.Clear();
        }
    }
}
