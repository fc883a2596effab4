// Stand-in for the WeGame platform SDK's Unity scripts (RailManager, RailCallBackHelper): the
// platform client is not running, so Initialized stays false. Callbacks are kept by event id but
// the stand-in never raises them.
using System.Collections.Generic;
using rail;

public class RailManager
{
    private static RailManager s_instance;

    public static bool Initialized
    {
        get { return false; }
    }

    public static RailManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new RailManager();
            }
            return s_instance;
        }
    }

    public void RegisterCallback(RAILEventID event_id, RailEventCallBackHandler callback)
    {
        RailCallBackHelper.Instance.RegisterCallback(event_id, callback);
    }
}

public class RailCallBackHelper
{
    private static RailCallBackHelper s_instance;

    private readonly Dictionary<RAILEventID, List<RailEventCallBackHandler>> m_callbacks = new Dictionary<RAILEventID, List<RailEventCallBackHandler>>();

    public static RailCallBackHelper Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new RailCallBackHelper();
            }
            return s_instance;
        }
    }

    public void RegisterCallback(RAILEventID event_id, RailEventCallBackHandler callback)
    {
        if (!m_callbacks.TryGetValue(event_id, out List<RailEventCallBackHandler> list))
        {
            list = new List<RailEventCallBackHandler>();
            m_callbacks[event_id] = list;
        }
        if (!list.Contains(callback))
        {
            list.Add(callback);
        }
    }
}
