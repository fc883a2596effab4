// Stand-in for the WeGame platform SDK (rail): the ids, results and event types its callers
// name. The platform client is not running on this machine, so no event is ever raised.
namespace rail
{
    public enum RailResult
    {
        kSuccess,
        kFailure,
    }

    public enum RAILEventID
    {
        kRAILEventSystemStateChanged,
        kRailEventAsyncCheckAllDlcsStateReady,
        KRAILAchievementPlayerAsyncRequestAchievementReceived,
    }

    public enum EnumRailDirtyWordsType
    {
        kRailDirtyWordsNone,
        kRailDirtyWordsBanned,
    }

    /// <summary>
    /// The data an event carries to its callbacks.
    /// </summary>
    public class EventBase
    {
    }

    public delegate void RailEventCallBackHandler(RAILEventID event_id, EventBase data);

    public class RailID
    {
        public RailID(ulong id)
        {
        }
    }

    public class RailDlcID
    {
        public RailDlcID(ulong id)
        {
        }
    }

    /// <summary>
    /// Filled by IRailUtils.DirtyWordsFilter.
    /// </summary>
    public class RailDirtyWordsCheckResult
    {
        public EnumRailDirtyWordsType dirty_type = EnumRailDirtyWordsType.kRailDirtyWordsNone;
    }
}
