// Stand-in for the WeGame platform SDK's Unity scripts (RailManager, RailCallBackHelper): the
// platform client is not running, so Initialized stays false and no registered callback is ever
// raised (so none is kept).
using rail;

public class RailManager
{
    public static bool Initialized
    {
        get { return false; }
    }

    public static RailManager Instance { get; } = new RailManager();

    public void RegisterCallback(RAILEventID event_id, RailEventCallBackHandler callback)
    {
        RailCallBackHelper.Instance.RegisterCallback(event_id, callback);
    }
}

public class RailCallBackHelper
{
    public static RailCallBackHelper Instance { get; } = new RailCallBackHelper();

    public void RegisterCallback(RAILEventID event_id, RailEventCallBackHandler callback)
    {
    }

    public void UnregisterCallback(RAILEventID event_id, RailEventCallBackHandler callback)
    {
    }
}
