/*
 * Init registers one object per mouse mode and enters Select. ChangeMode then swaps the active
 * mode, calling leave on the old one and enter on the new. Each Step turns the mouse position into
 * a grid key for that mode. Map clicks and drags funnel through Mouse, which drops them while
 * blocked, records them when a replay is recording, then dispatches them. The build list is parsed
 * once from a settings file. BindMainList wires three lists so that choosing an entry, and a stuff
 * item for buildings made of stuff, ends in EnterMenu and ChangeMode.
 */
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
        /// <summary>
        /// Set by Init and cleared by Destroy, so it is null between games; the main list's click
        /// handlers reach the manager through it.
        /// </summary>
        public static UILogicMgr Instance { get; private set; }

        /// <summary>
        /// Static and never cleared here, so a window made once is returned across Destroy and Init
        /// until it is disposed.
        /// </summary>
        static readonly Dictionary<Type, Window> s_mapWindows = new Dictionary<Type, Window>();

        /// <summary>
        /// One reused object per mode, filled by Init; ChangeMode indexes it directly, so a mode
        /// absent here makes the indexer throw KeyNotFoundException.
        /// </summary>
        readonly Dictionary<g_emUILogicMode, UILogicModeBase> m_mapModes = new Dictionary<g_emUILogicMode, UILogicModeBase>();
        /// <summary>
        /// Null until the first GetTeacherData call builds it; kept for the manager's life after
        /// that.
        /// </summary>
        Dictionary<int, string> m_mapTeacherData;
        /// <summary>
        /// Cached on the first GetMainMenuList call even when the file yields no entries, so later
        /// calls never reread the file.
        /// </summary>
        List<UIMainMenuListDef_Data> m_lisMenu;
        /// <summary>
        /// Null before Init and after Destroy; Step and the mouse handlers return early while it is
        /// null.
        /// </summary>
        UILogicModeBase m_CurMode;
        /// <summary>
        /// Net hide count for HideOrShowUI: each hide adds one and each show subtracts one.
        /// </summary>
        int m_nHideUI;

        /// <summary>
        /// Set while the tutorial masks the screen: map clicks are ignored.
        /// </summary>
        public bool NoClick;

        // Every window that opens is announced, so GameWatch can close the in-game ones.
        static UILogicMgr()
        {
            // A static constructor runs once per type, so this handler is attached once however
            // many managers are made.
            Window.Shown += w => GlobleEvent.Instance.FireEvent(g_emGlobleEventType.OpenWnd, w);
        }

        public static T GetWindow<T>() where T : Window, new()
        {
            Window wnd;
            // A window is made again when none is stored for T or the stored one is disposed:
            // after a window is disposed, the next GetWindow for its type makes a fresh one.
            if (!s_mapWindows.TryGetValue(typeof(T), out wnd) || wnd.isDisposed)
            {
                wnd = new T();
                // Overwrites the disposed entry, keeping one window per type.
                s_mapWindows[typeof(T)] = wnd;
            }
            return (T)wnd;
        }

        public override void Init()
        {
            // Set before the modes are made and Select is entered, so anything reached from their
            // constructors or from OnModeEnter already finds the manager.
            Instance = this;
            // The map's mouse logic runs while the game is paused too (picking modes pause it).
            PauseUpdate = true;
            m_mapModes[g_emUILogicMode.Select] = new UILogicMode_Select();
            m_mapModes[g_emUILogicMode.IndividualCommand] = new UILogicMode_IndividualCommand();
            m_mapModes[g_emUILogicMode.Build] = new UILogicMode_Build();
            m_mapModes[g_emUILogicMode.Area] = new UILogicMode_Area();
            m_mapModes[g_emUILogicMode.Command] = new UILogicMode_Command();
            // With no current mode yet, ChangeMode has nothing to leave here and just enters
            // Select.
            ChangeMode(g_emUILogicMode.Select);
        }

        public override void Destroy()
        {
            if (m_CurMode != null)
            {
                // The active mode gets its OnModeLeave here, as it would on a mode change, before
                // the table is emptied.
                m_CurMode.OnModeLeave();
            }
            // With the mode null and the table empty, Step and the mouse handlers do nothing, and
            // ChangeMode throws until Init refills the table.
            m_CurMode = null;
            m_mapModes.Clear();
            Instance = null;
        }

        public UILogicModeBase GetCurMode()
        {
            return m_CurMode;
        }

        /// <summary>
        /// The old mode gets OnModeLeave, then the new one gets its MenuData and then OnModeEnter
        /// with objs, so MenuData is already set when entering runs.
        /// </summary>
        public void ChangeMode(g_emUILogicMode mode, UIMainMenuListDef_Data data = null, params object[] objs)
        {
            // Only Build, Area and Command changes are recorded, with objs but not the menu data;
            // the record is written before the old mode is left.
            if (ReplayMgr.Instance != null && ReplayMgr.Instance.IsRecording && (mode == g_emUILogicMode.Build || mode == g_emUILogicMode.Area || mode == g_emUILogicMode.Command))
            {
                ReplayMgr.Instance.Record(new ReplayCommandChangeMode(mode, objs));
            }
            if (m_CurMode != null)
            {
                m_CurMode.OnModeLeave();
            }
            m_CurMode = m_mapModes[mode];
            // Overwritten on every change, so a change passing no data clears what an earlier menu
            // entry set.
            m_CurMode.MenuData = data;
            m_CurMode.OnModeEnter(objs);
        }

        public override void Step(float dt)
        {
            // Skips the frame while no mode is active or the world layer or grid is missing.
            if (m_CurMode == null || UI_WorldLayer.Instance == null || GridMgr.Inst == null)
            {
                return;
            }
            // The grid key is computed each step, so the mode sees the cell under the mouse even
            // when the mouse does not move.
            m_CurMode.OnModeStep(GridMgr.Inst.Postion2Key(UI_WorldLayer.Instance.MousePostion), dt);
        }

        /// <summary>
        /// The four map handlers differ only in the event tag written to a recording and in which
        /// mode method runs; all pass through Mouse.
        /// </summary>
        public void OnMapClick(Vector3 pos, int key, int bnt)
        {
            Mouse(g_emMouseOnMap.OnMapClick, pos, key, bnt, m => m.OnMapClick(pos, key, bnt));
        }

        public void OnMapDragBegin(Vector3 pos, int key, int bnt)
        {
            Mouse(g_emMouseOnMap.OnMapDragBegin, pos, key, bnt, m => m.OnMapDragBegin(pos, key, bnt));
        }

        public void OnMapDraging(Vector3 pos, int key, int bnt)
        {
            Mouse(g_emMouseOnMap.OnMapDraging, pos, key, bnt, m => m.OnMapDraging(pos, key, bnt));
        }

        public void OnMapDragEnd(Vector3 pos, int key, int bnt)
        {
            Mouse(g_emMouseOnMap.OnMapDragEnd, pos, key, bnt, m => m.OnMapDragEnd(pos, key, bnt));
        }

        void Mouse(g_emMouseOnMap act, Vector3 pos, int key, int bnt, Action<UILogicModeBase> fun)
        {
            // A blocked or modeless event is neither recorded nor handled, so a recording holds
            // only events a mode received.
            if (NoClick || m_CurMode == null)
            {
                return;
            }
            if (ReplayMgr.Instance != null && ReplayMgr.Instance.IsRecording)
            {
                // Recorded before the mode handles it, with the same position, key and button the
                // mode gets.
                ReplayMgr.Instance.Record(new ReplayCommandMouseOnMap(act, pos, key, bnt));
            }
            // Runs the caller's lambda against whichever mode is current at this moment.
            fun(m_CurMode);
        }

        /// <summary>
        /// Counted: every hide needs its show before the in-game UI comes back.
        /// </summary>
        public void HideOrShowUI(bool show)
        {
            // Two hides then one show leave the count at 1, so the UI stays hidden; the second
            // show brings it to 0 and makes the UI visible.
            m_nHideUI += show ? -1 : 1;
            bool visible = m_nHideUI <= 0;
            Wnd_GameMain main = Wnd_GameMain.Instance;
            // With no main window or content pane, only the count changes; a later call that finds
            // the window applies the result.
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
                // Filled only once, so changes to the file after the first call are not read.
                m_mapTeacherData = new Dictionary<int, string>();
                foreach (string line in GFileUtil.ReadTXT("Settings/Ui/TeacherTalk.txt", false).Split('\n'))
                {
                    int sp = line.IndexOf(' ');
                    int n;
                    // A line counts only when a space follows a numeric id at its start: "12
                    // Hello" maps 12 to "Hello", while a line with no space, a leading space or a
                    // non-numeric id is skipped.
                    if (sp > 0 && int.TryParse(line.Substring(0, sp), out n))
                    {
                        // Trim drops the carriage return left by splitting CRLF text on '\n', and
                        // each backslash-n pair becomes a real line break; a repeated id keeps its
                        // last line.
                        m_mapTeacherData[n] = line.Substring(sp + 1).Trim().Replace("\\n", "\n");
                    }
                }
            }
            string txt;
            // An unknown id yields an empty string, never null.
            return m_mapTeacherData.TryGetValue(id, out txt) ? txt : string.Empty;
        }

        /// <summary>
        /// The build list's entries from Settings/Ui/MainMenuList.txt ("kind mode param" a line),
        /// each named after its building def, command or area kind.
        /// </summary>
        public List<UIMainMenuListDef_Data> GetMainMenuList()
        {
            if (m_lisMenu != null)
            {
                // The same list instance is returned on every call, so all callers share it.
                return m_lisMenu;
            }
            m_lisMenu = new List<UIMainMenuListDef_Data>();
            foreach (string line in GFileUtil.ReadTXT("Settings/Ui/MainMenuList.txt", false).Split('\n'))
            {
                // Words are split on single spaces after trimming; words past the third are
                // ignored.
                string[] ws = line.Trim().Split(' ');
                g_emUILogicMode mode;
                // Lines with fewer than three words, or whose second word is not a mode name, are
                // skipped; Enum.TryParse as called here is case-sensitive.
                if (ws.Length < 3 || !Enum.TryParse(ws[1], out mode))
                {
                    continue;
                }
                UIMainMenuListDef_Data d = new UIMainMenuListDef_Data { Kind = ws[0], Mode = mode, Param = ws[2] };
                int n;
                // n is the third word as an integer, or 0 if it is not one; only the Command and
                // fallback branches use it. For example, "Farm Area 2" gives Kind "Farm", Mode
                // Area, Param "2" and n 2.
                int.TryParse(ws[2], out n);
                if (mode == g_emUILogicMode.Build)
                {
                    // For Build, the third word names a building def; an unknown name drops the
                    // entry, so no menu item refers to a missing def.
                    ThingDef def = ThingMgr.Instance.GetDef(g_emThingType.Building, ws[2]);
                    if (def == null)
                    {
                        continue;
                    }
                    d.Name = def.ThingName;
                    d.Icon = def.GetTexPath();
                }
                else if (mode == g_emUILogicMode.Command)
                {
                    // A Command entry takes its title from the command table at index n.
                    d.Name = UILogicMode_Command.Cmds[n].Title;
                }
                else
                {
                    // Every other mode, Area included, looks up the area kind at index n; when no
                    // def exists, the raw third word is shown as the name.
                    AreaDef area = AreaMgr.Instance.GetDef(UILogicMode_Area.Kinds[n]);
                    d.Name = area != null ? area.DisplayName : ws[2];
                }
                m_lisMenu.Add(d);
            }
            return m_lisMenu;
        }

        /// <summary>
        /// Fills the main window's build list: its types; a type clicked shows its entries; an
        /// entry clicked enters its mode, or for a building made of stuff shows the items of its
        /// stuff categories (with the count on the map), and the stuff clicked enters build mode.
        /// The window outlives the game (it is only hidden), so the modes are entered through the
        /// current manager.
        /// </summary>
        public void BindMainList(UI_MainList ml)
        {
            // Captured by both the entry and stuff handlers: an entry click sets it, and a later
            // stuff click enters that entry.
            UIMainMenuListDef_Data cur = null;
            List<string> kinds = new List<string>();
            // Returns the old type buttons to the pool before the list is refilled.
            ml.m_ListType.RemoveChildrenToPool();
            foreach (UIMainMenuListDef_Data d in GetMainMenuList())
            {
                // Types keep the order of their first appearance in the menu file, one button
                // each, with the type name as the button's data.
                if (!kinds.Contains(d.Kind))
                {
                    kinds.Add(d.Kind);
                    GButton b = ml.m_ListType.AddItemFromPool().asButton;
                    b.title = d.Kind;
                    b.data = d.Kind;
                }
            }
            ml.m_ListType.onClickItem.Add(ctx =>
            {
                // ctx.data is the clicked item, and its data is the type string set above.
                string kind = (string)((GObject)ctx.data).data;
                // Both lower lists are cleared, so no entries or stuff left from another type stay
                // on screen.
                ml.m_List.RemoveChildrenToPool();
                ml.m_StuffList.RemoveChildrenToPool();
                foreach (UIMainMenuListDef_Data d in GetMainMenuList())
                {
                    if (d.Kind == kind)
                    {
                        GButton b = ml.m_List.AddItemFromPool().asButton;
                        b.title = d.Name;
                        b.icon = d.Icon;
                        // The entry itself is stored on the button, for the entry handler to read.
                        b.data = d;
                    }
                }
            });
            ml.m_List.onClickItem.Add(ctx =>
            {
                cur = (UIMainMenuListDef_Data)((GObject)ctx.data).data;
                ml.m_StuffList.RemoveChildrenToPool();
                // Only a Build entry whose def exists and has a BeMade part can offer stuff; for
                // any other entry, cats is null.
                ThingDef def = cur.Mode == g_emUILogicMode.Build ? ThingMgr.Instance.GetDef(g_emThingType.Building, cur.Param) : null;
                List<string> cats = def != null && def.Building.BeMade != null ? def.Building.BeMade.StuffCategories : null;
                if (cats != null)
                {
                    foreach (ThingDef s in ThingMgr.Instance.GetDefs(g_emThingType.Item))
                    {
                        // An item qualifies when one of its comma-separated tags equals a category
                        // exactly: tags "Wood,Fuel" match the category "Wood", while a tag
                        // "Woodland" would not. Items without tags never qualify.
                        if (s.Tags != null && cats.Exists(c => Array.IndexOf(s.Tags.Split(','), c) >= 0))
                        {
                            GButton b = ml.m_StuffList.AddItemFromPool().asButton;
                            // The label adds the warehouse count in brackets, for example
                            // "Name(12)".
                            b.title = s.ThingName + "(" + World.Instance.Warehouse.GetItemCount(s.Name) + ")";
                            b.icon = s.GetTexPath();
                            b.data = s;
                        }
                    }
                }
                // If nothing was listed, because the entry is not made of stuff or no item
                // matches, the mode is entered at once with no stuff; otherwise entering waits for
                // a stuff click.
                if (ml.m_StuffList.numItems == 0)
                {
                    Instance.EnterMenu(cur, null);
                }
            });
            // Enters the entry chosen last, with the clicked item as its stuff.
            ml.m_StuffList.onClickItem.Add(ctx => Instance.EnterMenu(cur, (ThingDef)((GObject)ctx.data).data));
        }

        /// <summary>
        /// Called by BindMainList's handlers through Instance; turns a menu entry into the objects
        /// its mode expects.
        /// </summary>
        public void EnterMenu(UIMainMenuListDef_Data d, ThingDef stuff)
        {
            if (d.Mode == g_emUILogicMode.Build)
            {
                // Build receives three objects: the building def name, the chosen stuff (null when
                // none) and a trailing null.
                ChangeMode(d.Mode, d, d.Param, stuff, null);
            }
            else
            {
                // Every other mode receives one int; Param must be an integer here, since
                // int.Parse throws FormatException otherwise.
                ChangeMode(d.Mode, d, int.Parse(d.Param));
            }
        }
    }
}
