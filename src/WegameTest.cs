/*
 * Test behaviour for the rail SDK. When the SDK is initialized at Start, it registers two event
 * callbacks and creates an achievement object for player ID 0. Two OnGUI buttons request
 * achievements and run dirty-word checks, and the callbacks are unregistered on destroy.
 */
using rail;
using UnityEngine;





public class WegameTest : MonoBehaviour
{

    /// <summary>
    /// Stays null if RailManager was not initialized at Start, which the first button checks before
    /// use.
    /// </summary>
    IRailPlayerAchievement achievement = null;
    rail.RailID player = new RailID(0);
    
    void Start()
    {
        if (RailManager.Initialized)
        {
            RailCallBackHelper.Instance.RegisterCallback(RAILEventID.KRAILAchievementPlayerAsyncRequestAchievementReceived, OnPlayerAchievementReceived);
            RailCallBackHelper.Instance.RegisterCallback(RAILEventID.kRAILEventSystemStateChanged, OnSystemStateChanged);
            achievement = rail_api.RailFactory().RailAchievementHelper().CreatePlayerAchievement(player);
        }
    }

    private void OnGUI()
    {
        if (GUILayout.Button("111") && achievement != null)
        {
            string str = string.Empty;
            
            // The returned result is not used; the data comes later through
            // OnPlayerAchievementReceived.
            rail.RailResult rresult = achievement.AsyncRequestAchievement(str);
        }

        if (GUILayout.Button("222"))
        {
            Debug.Log(WordCheck("江泽民"));
            Debug.Log(WordCheck("123"));
        }
    }

    /// <summary>
    /// 网游系统状态改变通知回调
    /// </summary>
    public void OnSystemStateChanged(RAILEventID event_id, EventBase data)
    {
        KLog.Dbg(event_id.ToString());
    }


    /// <summary>
    ///  敏感词检测
    /// </summary>
    public static bool WordCheck(string s)
    {
        // Only dirty_type, written into result by the filter, decides the answer:
        // kRailDirtyWordsNone gives true, any other type false. The returned RailResult is not
        // read.
        RailDirtyWordsCheckResult result = new RailDirtyWordsCheckResult();
        RailResult res = rail_api.RailFactory().RailUtils().DirtyWordsFilter(s, true, result);
        if (result.dirty_type != EnumRailDirtyWordsType.kRailDirtyWordsNone)
        {
            return false;
        }
        return true;
    }


    public void OnPlayerAchievementReceived(RAILEventID event_id, EventBase data)
    {
        KLog.Dbg(event_id.ToString());
        string fvalue = string.Empty;
        // Reads the info for achievement "2" into fvalue after the async request has completed.
        achievement.GetAchievementInfo("2", ref fvalue);
        KLog.Dbg(fvalue);
    }

    void OnDestroy()
    {
        // Uses the same condition as Start, so only registered callbacks are removed.
        if (RailManager.Initialized)
        {
            RailCallBackHelper.Instance.UnregisterCallback(RAILEventID.KRAILAchievementPlayerAsyncRequestAchievementReceived, OnPlayerAchievementReceived);
            RailCallBackHelper.Instance.UnregisterCallback(RAILEventID.kRAILEventSystemStateChanged, OnSystemStateChanged);
        }
    }

    void Update()
    {
      
    }
}
