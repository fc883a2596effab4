// Stand-in for the WeGame platform SDK (rail): the DLC helper. Without a running platform client
// no DLC state can be fetched and no DLC counts as installed (a purchase check answers unpaid).
namespace rail
{
    public class IRailDlcHelper
    {
        /// <summary>
        /// Would ask the client for the state of every DLC and raise
        /// kRailEventAsyncCheckAllDlcsStateReady. No client runs, so the request fails at once.
        /// </summary>
        public RailResult AsyncCheckAllDlcsStateReady(string user_data)
        {
            return RailResult.kFailure;
        }

        public bool IsDlcInstalled(RailDlcID dlc_id)
        {
            return false;
        }
    }
}
