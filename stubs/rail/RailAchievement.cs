// Stand-in for the WeGame platform SDK (rail): player achievements. Achievement data comes only
// from the platform client, which is not running, so requests fail and no info is ever received.
namespace rail
{
    public class IRailAchievementHelper
    {
        public IRailPlayerAchievement CreatePlayerAchievement(RailID player)
        {
            return new IRailPlayerAchievement();
        }
    }

    public class IRailPlayerAchievement
    {
        /// <summary>
        /// Would ask the client for the player's achievements; the answer would come as
        /// KRAILAchievementPlayerAsyncRequestAchievementReceived. No client runs, so it fails.
        /// </summary>
        public RailResult AsyncRequestAchievement(string user_data)
        {
            return RailResult.kFailure;
        }

        /// <summary>
        /// Would fill achievement_info from what the client sent; nothing was received, so it is
        /// left as it is and the call fails.
        /// </summary>
        public RailResult GetAchievementInfo(string name, ref string achievement_info)
        {
            return RailResult.kFailure;
        }

        /// <summary>
        /// Would mark the achievement reached for the player; no client runs, so it fails.
        /// </summary>
        public RailResult MakeAchievement(string name)
        {
            return RailResult.kFailure;
        }
    }
}
