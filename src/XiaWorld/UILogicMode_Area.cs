using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Lays out an area of one kind (Kinds[index], the index it is entered with). A click or a
    /// dragged rectangle adds the free cells (seen, walkable, in no other laid-out area) to the
    /// area of that kind they touch, or to a new one; the right button takes cells of that kind
    /// off, and a right click on none returns to the select mode.
    /// </summary>
    public class UILogicMode_Area : UILogicModeBase
    {
        public static readonly string[] Kinds = { "Storage", "Plant", "DisciplePlant" };

        public string Kind;

        public UILogicMode_Area()
        {
            Mode = g_emUILogicMode.Area;
        }

        public override void OnModeEnter(params object[] objs)
        {
            int n = objs.Length > 0 && objs[0] is int i ? i : 0;
            Kind = Kinds[Mathf.Clamp(n, 0, Kinds.Length - 1)];
            AreaDef def = AreaMgr.Instance.GetDef(Kind);
            HeadMsg((def != null ? def.DisplayName : Kind) + "：点击或框选格子（右键移除）");
        }

        /// <summary>Adds (bnt 0) or removes (else) the cells; true if any changed.</summary>
        protected override bool OnRect(List<int> keys, int bnt)
        {
            AreaMgr mgr = AreaMgr.Instance;
            Map map = World.Instance.map;
            bool rs = false;
            if (bnt != 0)
            {
                foreach (int k in keys)
                {
                    AreaBase a = mgr.CheckArea(k, Kind);
                    if (a != null)
                    {
                        a.RemoveGrid(k);
                        rs = true;
                    }
                }
                return rs;
            }
            List<int> free = keys.FindAll(k => GridMgr.Inst.KeyVaild(k) && !map.IsInDark(k) && map.CheckDatakeyWalkAble(k)
                && System.Array.TrueForAll(Kinds, kind => mgr.CheckArea(k, kind) == null));
            if (free.Count == 0)
            {
                return false;
            }
            AreaBase area = null;
            foreach (int k in free)
            {
                foreach (int n in GridMgr.Inst.GetFourWay(k))
                {
                    area = area ?? mgr.CheckArea(n, Kind);
                }
            }
            if (area == null)
            {
                area = mgr.CreateArea(Kind, free[0], map);
            }
            foreach (int k in free)
            {
                area.AddGrid(k);
            }
            return true;
        }
    }
}
