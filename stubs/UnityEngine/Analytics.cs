// Stand-in for the Unity engine: UnityEngine.Analytics.AnalyticsEvent (events go to the log, not to a server).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics event " + customEventName + ": " + data);
        }
    }
}
