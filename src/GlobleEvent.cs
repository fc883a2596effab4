/*
 * Keeps one lazily created dispatcher that maps each global event type to an ordered list of
 * handlers. RegisterEvent and RemoveEvent edit those lists. FireEvent runs the handlers
 * synchronously. PostEvent only queues the type and its arguments, and Step later drains the queue
 * and fires each event, so posted events wait until Step is called and then run in the order they
 * were posted.
 */
using System;
using System.Collections.Generic;
using XiaWorld;

/// <summary>
/// Process-wide events (outside the world's EventMgr): handlers by g_emGlobleEventType. FireEvent
/// calls them at once; PostEvent queues the event for the next Step (GameMain's fixed step).
/// </summary>
public class GlobleEvent
{
    static GlobleEvent s_Instance;

    public static GlobleEvent Instance
    {
        get
        {
            // Created on first access and never cleared by any code here.
            if (s_Instance == null)
                s_Instance = new GlobleEvent();
            return s_Instance;
        }
    }

    readonly Dictionary<g_emGlobleEventType, List<Action<object[]>>> m_mapHandlers = new Dictionary<g_emGlobleEventType, List<Action<object[]>>>();
    readonly List<KeyValuePair<g_emGlobleEventType, object[]>> m_lisPosted = new List<KeyValuePair<g_emGlobleEventType, object[]>>();

    public void RegisterEvent(g_emGlobleEventType type, Action<object[]> handler)
    {
        if (!m_mapHandlers.TryGetValue(type, out var list))
        {
            list = new List<Action<object[]>>();
            m_mapHandlers[type] = list;
        }
        // A delegate that is already registered is ignored, so it runs once per fire and a single
        // RemoveEvent call drops it.
        if (!list.Contains(handler))
            list.Add(handler);
    }

    public void RemoveEvent(g_emGlobleEventType type, Action<object[]> handler)
    {
        if (m_mapHandlers.TryGetValue(type, out var list))
            list.Remove(handler);
    }

    public void FireEvent(g_emGlobleEventType type, params object[] objs)
    {
        if (!m_mapHandlers.TryGetValue(type, out var list))
            return;
        // Loops over a copy so a handler can register or remove handlers, itself included, during
        // the fire; such changes apply from the next fire.
        foreach (var handler in list.ToArray())
        {
            try
            {
                handler(objs);
            }
            catch (Exception e)
            {
                // A handler that throws is logged, and the remaining handlers still run.
                KLog.Err(e.ToString());
            }
        }
    }

    public void PostEvent(g_emGlobleEventType type, params object[] objs)
    {
        m_lisPosted.Add(new KeyValuePair<g_emGlobleEventType, object[]>(type, objs));
    }

    public void Step()
    {
        if (m_lisPosted.Count == 0)
            return;
        // The queue is copied and then cleared, so events posted by handlers during this Step go
        // into the empty list and wait for the next Step instead of running now.
        var posted = m_lisPosted.ToArray();
        m_lisPosted.Clear();
        foreach (var kv in posted)
            FireEvent(kv.Key, kv.Value);
    }
}
