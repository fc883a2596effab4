using System;
using System.Collections.Generic;

namespace XiaWorld
{
    /// <summary>
    /// The world's events: handlers registered by g_emEvent, called in registration order by
    /// EventTrigger with the thing concerned (or null) and the event's arguments.
    /// </summary>
    public class EventMgr : IManagerModule
    {
        public delegate void EventHandler(Thing sender, params object[] objs);

        public static EventMgr Instance { get; private set; }

        readonly Dictionary<g_emEvent, List<EventHandler>> m_mapHandlers = new Dictionary<g_emEvent, List<EventHandler>>();

        public override void Init()
        {
            Instance = this;
        }

        public override void Destroy()
        {
            m_mapHandlers.Clear();
            Instance = null;
        }

        public void RegisterEvent(g_emEvent e, EventHandler handler)
        {
            if (!m_mapHandlers.TryGetValue(e, out var list))
            {
                list = new List<EventHandler>();
                m_mapHandlers[e] = list;
            }
            if (!list.Contains(handler))
                list.Add(handler);
        }

        public void RemoveEvent(g_emEvent e, EventHandler handler)
        {
            if (m_mapHandlers.TryGetValue(e, out var list))
                list.Remove(handler);
        }

        /// <summary>
        /// A handler that throws is logged; the others still run.
        /// </summary>
        public void EventTrigger(g_emEvent e, Thing sender = null, params object[] objs)
        {
            if (!m_mapHandlers.TryGetValue(e, out var list) || list.Count == 0)
                return;
            foreach (var handler in list.ToArray())
            {
                try
                {
                    handler(sender, objs);
                }
                catch (Exception ex)
                {
                    KLog.Err(ex.ToString());
                }
            }
        }
    }
}
