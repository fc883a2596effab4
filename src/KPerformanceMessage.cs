using UnityEngine;

/// <summary>
/// Frames per second, measured over each half second of real time (UpdateData once a frame).
/// </summary>
public class KPerformanceMessage
{
    int m_Frames;
    float m_Since = -1f;
    float m_Fps;

    public void UpdateData()
    {
        float now = Time.realtimeSinceStartup;
        if (m_Since < 0f)
            m_Since = now;
        m_Frames++;
        if (now - m_Since >= 0.5f)
        {
            m_Fps = m_Frames / (now - m_Since);
            m_Frames = 0;
            m_Since = now;
        }
    }

    public float GetFPS()
    {
        return m_Fps;
    }
}
