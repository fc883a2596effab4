using XiaWorld.Fight;

namespace XiaWorld
{
    /// <summary>
    /// The array of a "Zhen" building: OpenCMD asks an NPC to open it (command "OpenZhen", state
    /// Busy); when that work is done Open() sets it Open; it closes by CloseCMD or by itself once
    /// a fight has come and no enemy has fought for CloseDelay seconds.
    /// </summary>
    public class BuildingHelperZhen
    {
        public enum g_emZhenState
        {
            Close,
            Busy,
            Open
        }

        public static class ZhenState
        {
            public const g_emZhenState Open = g_emZhenState.Open;
        }

        public const float CloseDelay = 10f;
        public BuildingThing Building;
        public g_emZhenState State;
        float m_fQuiet;
        bool m_bFought;

        public BuildingHelperZhen(BuildingThing b)
        {
            Building = b;
        }

        public void OpenCMD()
        {
            if (State != g_emZhenState.Close)
                return;
            Building.AddCommand("OpenZhen");
            State = g_emZhenState.Busy;
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Building);
        }

        public void CloseCMD()
        {
            Building.RemoveCommand("OpenZhen", true);
            State = g_emZhenState.Close;
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Building);
        }

        /// <summary>The "OpenZhen" work is done.</summary>
        public void Open()
        {
            State = g_emZhenState.Open;
            m_fQuiet = 0f;
            m_bFought = false;
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, Building);
        }

        public void Step(float dt)
        {
            if (State != g_emZhenState.Open)
                return;
            bool fight = false;
            var enemies = FightMgr.Instance.GetFightBodys(g_emFightCamp.Enemy);
            if (enemies != null)
                foreach (var b in enemies)
                    fight |= b.IsFighting;
            m_bFought |= fight;
            m_fQuiet = fight ? 0f : m_fQuiet + dt;
            if (m_bFought && m_fQuiet >= CloseDelay)
                CloseCMD();
        }
    }
}
