// Stand-in for the WeGame platform SDK (rail): the factory that hands out its helpers. The
// platform client is not running, so the helpers answer as a client that has not started.
namespace rail
{
    public static class rail_api
    {
        private static readonly IRailFactory s_factory = new IRailFactory();

        public static IRailFactory RailFactory()
        {
            return s_factory;
        }
    }

    public class IRailFactory
    {
        private readonly IRailDlcHelper m_dlc = new IRailDlcHelper();
        private readonly IRailAchievementHelper m_achievement = new IRailAchievementHelper();
        private readonly IRailUtils m_utils = new IRailUtils();

        public IRailDlcHelper RailDlcHelper()
        {
            return m_dlc;
        }

        public IRailAchievementHelper RailAchievementHelper()
        {
            return m_achievement;
        }

        public IRailUtils RailUtils()
        {
            return m_utils;
        }
    }
}
