using UnityEngine;

/// <summary>
/// Waits the given seconds of game time (scaled by Time.timeScale), counted from the first check.
/// </summary>
public class KWaitForSeconds : CustomYieldInstruction
{
    readonly float m_Seconds;
    float m_Until = -1f;

    public KWaitForSeconds(float seconds)
    {
        m_Seconds = seconds;
    }

    public override bool keepWaiting
    {
        get
        {
            if (m_Until < 0f)
                m_Until = Time.time + m_Seconds;
            return Time.time < m_Until;
        }
    }
}
