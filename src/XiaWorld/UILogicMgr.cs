using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using XiaWorld.UI.InGame;

namespace XiaWorld
{
    /// <summary>
    /// Keeps the current mode of the map's mouse logic, steps it with the grid key under the mouse,
    /// hands it the map's clicks and drags (recorded for replays), and makes the windows, one of
    /// each type.
    /// </summary>
    public class UILogicMgr : IManagerModule
    {
        public static UILogicMgr Instance { get; private set; }

        static readonly Dictionary<Type, Window> s_mapWindows = new Dictionary<Type, Window>();

        readonly Dictionary<g_emUILogicMode, UILogicModeBase> m_mapModes = new Dictionary<g_emUILogicMode, UILogicModeBase>();
        Dictionary<int, string> m_mapTeacherData;
        UILogicModeBase m_CurMode;
        int m_nHideUI;

        /// <summary>
        /// Set while the tutorial masks the screen: map clicks are ignored.
        /// </summary>
        public bool NoClick;

        public static T GetWindow<T>() where T : Window, new()
        {
            Window wnd;
            if (!s_mapWindows.TryGetValue(typeof(T), out wnd) || wnd.isDisposed)
            {
                wnd = new T();
                s_mapWindows[typeof(T)] = wnd;
                GlobleEvent.Instance.FireEvent(g_emGlobleEventType.OpenWnd, wnd);
            }
            return (T)wnd;
        }

        public override void Init()
        {
            Instance = this;
            m_mapModes[g_emUILogicMode.Select] = new UILogicMode_Select();
            m_mapModes[g_emUILogicMode.IndividualCommand] = new UILogicMode_IndividualCommand();
            m_mapModes[g_emUILogicMode.Build] = new UILogicMode_Build();
            m_mapModes[g_emUILogicMode.Area] = new UILogicMode_Area();
            m_mapModes[g_emUILogicMode.Command] = new UILogicMode_Command();
            ChangeMode(g_emUILogicMode.Select);
        }

        public override void Destroy()
        {
            if (m_CurMode != null)
            {
                m_CurMode.OnModeLeave();
            }
            m_CurMode = null;
            m_mapModes.Clear();
            Instance = null;
        }

        public UILogicModeBase GetCurMode()
        {
            return m_CurMode;
        }

        public void ChangeMode(g_emUILogicMode mode, UIMainMenuListDef_Data data = null, params object[] objs)
        {
            if (ReplayMgr.Instance != null && (mode == g_emUILogicMode.Build || mode == g_emUILogicMode.Area || mode == g_emUILogicMode.Command))
            {
                ReplayMgr.Instance.Record(new ReplayCommandChangeMode(mode, objs));
            }
            if (m_CurMode != null)
            {
                m_CurMode.OnModeLeave();
            }
            m_CurMode = m_mapModes[mode];
            m_CurMode.MenuData = data;
            m_CurMode.OnModeEnter(objs);
        }

        public override void Step(float dt)
        {
            if (m_CurMode == null || UI_WorldLayer.Instance == null || GridMgr.Inst == null)
            {
                return;
            }
            m_CurMode.OnModeStep(GridMgr.Inst.Postion2Key(UI_WorldLayer.Instance.MousePostion), dt);
        }

        public void OnMapClick(Vector3 pos, int key, int bnt)
        {
            if (Mouse(g_emMouseOnMap.OnMapClick, pos, key, bnt))
            {
                m_CurMode.OnMapClick(pos, key, bnt);
            }
        }

        public void OnMapDragBegin(Vector3 pos, int key, int bnt)
        {
            if (Mouse(g_emMouseOnMap.OnMapDragBegin, pos, key, bnt))
            {
                m_CurMode.OnMapDragBegin(pos, key, bnt);
            }
        }

        public void OnMapDraging(Vector3 pos, int key, int bnt)
        {
            if (Mouse(g_emMouseOnMap.OnMapDraging, pos, key, bnt))
            {
                m_CurMode.OnMapDraging(pos, key, bnt);
            }
        }

        public void OnMapDragEnd(Vector3 pos, int key, int bnt)
        {
            if (Mouse(g_emMouseOnMap.OnMapDragEnd, pos, key, bnt))
            {
                m_CurMode.OnMapDragEnd(pos, key, bnt);
            }
        }

        bool Mouse(g_emMouseOnMap act, Vector3 pos, int key, int bnt)
        {
            if (NoClick || m_CurMode == null)
            {
                return false;
            }
            if (ReplayMgr.Instance != null)
            {
                ReplayMgr.Instance.Record(new ReplayCommandMouseOnMap(act, pos, key, bnt));
            }
            return true;
        }

        /// <summary>
        /// Counted: every hide needs its show before the in-game UI comes back.
        /// </summary>
        public void HideOrShowUI(bool show)
        {
            m_nHideUI += show ? -1 : 1;
            bool visible = m_nHideUI <= 0;
            Wnd_GameMain main = Wnd_GameMain.Instance;
            if (main != null && main.contentPane != null)
            {
                main.contentPane.visible = visible;
            }
        }

        /// <summary>
        /// The mysterious teacher's lines, by id, from Settings/Ui/TeacherTalk.txt ("id text" a line).
        /// </summary>
        public string GetTeacherData(int id)
        {
            if (m_mapTeacherData == null)
            {
                m_mapTeacherData = new Dictionary<int, string>();
                foreach (string line in GFileUtil.ReadTXT("Settings/Ui/TeacherTalk.txt", false).Split('\n'))
                {
                    int sp = line.IndexOf(' ');
                    int n;
                    if (sp > 0 && int.TryParse(line.Substring(0, sp), out n))
                    {
                        m_mapTeacherData[n] = line.Substring(sp + 1).Trim().Replace("\\n", "\n");
                    }
                }
            }
            string txt;
            return m_mapTeacherData.TryGetValue(id, out txt) ? txt : string.Empty;
        }
    }
}
