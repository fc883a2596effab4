using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A mode of the map's mouse logic; UILogicMgr keeps the current one, steps it each frame with
    /// the grid key under the mouse and hands it the map's clicks and drags. A drag keeps the cells
    /// of its rectangle in DragKeys (for the view) and hands them to OnRect when it ends; a click
    /// hands OnRect its one cell, and a right click that changes nothing returns to the select
    /// mode.
    /// </summary>
    public abstract class UILogicModeBase
    {
        public g_emUILogicMode Mode;
        public UIMainMenuListDef_Data MenuData;
        public List<int> DragKeys = new List<int>();

        int m_nDragBegin;
        bool m_bHeadMsg;
        GameObject m_Marker;

        public virtual void OnModeEnter(params object[] objs)
        {
        }

        public virtual void OnModeStep(int key, float dt)
        {
        }

        public virtual void OnModeLeave()
        {
            DragKeys.Clear();
            ShowMarker(0, false);
            HeadMsg(null);
        }

        public virtual void OnMapClick(Vector3 pos, int key, int bnt)
        {
            if (!OnRect(new List<int> { key }, bnt) && bnt != 0)
            {
                UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Select);
            }
        }

        public virtual void OnMapDragBegin(Vector3 pos, int key, int bnt)
        {
            m_nDragBegin = key;
            DragKeys = RectKeys(key, key);
        }

        public virtual void OnMapDraging(Vector3 pos, int key, int bnt)
        {
            DragKeys = RectKeys(m_nDragBegin, key);
        }

        public virtual void OnMapDragEnd(Vector3 pos, int key, int bnt)
        {
            List<int> keys = RectKeys(m_nDragBegin, key);
            DragKeys = new List<int>();
            OnRect(keys, bnt);
        }

        /// <summary>The mode's work on the cells; true if anything changed.</summary>
        protected virtual bool OnRect(List<int> keys, int bnt)
        {
            return false;
        }

        /// <summary>The valid cells of the rectangle with corners a and b.</summary>
        protected static List<int> RectKeys(int a, int b)
        {
            List<int> rs = new List<int>();
            GridMgr.Inst.Key2P(a, out int x1, out int y1);
            GridMgr.Inst.Key2P(b, out int x2, out int y2);
            for (int y = Mathf.Min(y1, y2); y <= Mathf.Max(y1, y2); y++)
            {
                for (int x = Mathf.Min(x1, x2); x <= Mathf.Max(x1, x2); x++)
                {
                    int k = GridMgr.Inst.P2Key(x, y);
                    if (GridMgr.Inst.KeyVaild(k))
                    {
                        rs.Add(k);
                    }
                }
            }
            return rs;
        }

        /// <summary>The marker on a cell, green when ok, red when not; key 0 hides it.</summary>
        protected void ShowMarker(int key, bool ok)
        {
            if (key <= 0)
            {
                if (m_Marker != null)
                {
                    m_Marker.SetActive(false);
                }
                return;
            }
            if (m_Marker == null)
            {
                m_Marker = Object.Instantiate(Resources.Load("SelectObj")) as GameObject;
            }
            m_Marker.transform.position = GridMgr.Inst.Grid2Postion(key);
            m_Marker.SetActive(true);
            SpriteRenderer sr = m_Marker.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.color = ok ? Color.green : Color.red;
            }
        }

        /// <summary>The prompt line of the main window while the mode runs; null ends it.</summary>
        protected void HeadMsg(string msg)
        {
            if (msg == null && !m_bHeadMsg)
            {
                return;
            }
            Wnd_GameMain wnd = Wnd_GameMain.Instance;
            if (wnd.UIInfo == null)
            {
                return;
            }
            if (msg == null)
            {
                m_bHeadMsg = false;
                wnd.EndHeadMsg();
            }
            else if (!m_bHeadMsg)
            {
                m_bHeadMsg = true;
                wnd.BeginHeadMsg(msg);
            }
            else
            {
                wnd.ChangeHeadMsg(msg);
            }
        }
    }
}
