namespace XiaWorld
{
    /// <summary>
    /// A challenge game's goal: challenge index i asks the school to last Days[i] days. Enter shows
    /// the goal; Step ends the challenge with a message once the day is reached.
    /// </summary>
    public class ChallengeHelper
    {
        static readonly int[] Days = { 10, 30, 100 };

        readonly int m_Days;
        bool m_bDone;

        public ChallengeHelper(int index)
        {
            m_Days = Days[UnityEngine.Mathf.Clamp(index, 0, Days.Length - 1)];
        }

        public void Enter()
        {
            m_bDone = World.Instance.DayCount >= m_Days;
            if (!m_bDone)
                Wnd_Message.Show(string.Format("挑战目标：门派存续{0}天。", m_Days), 1, null, false, "挑战");
        }

        public void Step(float dt)
        {
            if (m_bDone || World.Instance.DayCount < m_Days)
                return;
            m_bDone = true;
            Wnd_Message.Show(string.Format("挑战完成！门派已存续{0}天。", m_Days), 1, null, false, "挑战");
        }
    }
}
