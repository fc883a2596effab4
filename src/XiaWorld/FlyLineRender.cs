using System;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A line that flies from one point to another (Resources/Effect/System/FlyLine): its head
    /// moves from begin to end in time seconds, then the callback runs and the object goes.
    /// </summary>
    public class FlyLineRender : MonoBehaviour
    {
        LineRenderer m_cLine;
        Vector3 m_vBegin, m_vEnd;
        float m_fTime, m_fPass;
        Action m_funEnd;
        bool m_bFlying;

        public void Begin(Vector3 begin, Vector3 end, float time, Action onend)
        {
            m_cLine = GetComponent<LineRenderer>();
            m_vBegin = begin;
            m_vEnd = end;
            m_fTime = Mathf.Max(0.01f, time);
            m_fPass = 0f;
            m_funEnd = onend;
            m_bFlying = true;
            m_cLine.positionCount = 2;
            m_cLine.SetPosition(0, begin);
            m_cLine.SetPosition(1, begin);
        }

        void Update()
        {
            if (!m_bFlying)
            {
                return;
            }
            m_fPass += Time.deltaTime;
            float t = Mathf.Clamp01(m_fPass / m_fTime);
            m_cLine.SetPosition(1, m_vBegin + (m_vEnd - m_vBegin) * t);
            if (t >= 1f)
            {
                m_bFlying = false;
                m_funEnd?.Invoke();
                Destroy(gameObject);
            }
        }
    }
}
