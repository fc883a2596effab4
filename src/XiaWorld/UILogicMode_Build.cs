using System.Collections.Generic;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// Places a building. Entered with [def name, stuff def, thing to move, packed item]; the
    /// marker follows the mouse, green where the building fits. A left click (or a drag, for one
    /// cell buildings) lays a blueprint there (finished at once under QuickBuild). A move lays the
    /// blueprint as the target of the old building's "MoveBuilding" command; an install puts the
    /// packed building itself there and uses the item up. Both end the mode, as a right click does.
    /// </summary>
    public class UILogicMode_Build : UILogicModeBase
    {
        public ThingDef Def;
        public ThingDef Stuff;
        public Thing MoveThing;
        public ItemThing Item;

        public UILogicMode_Build()
        {
            Mode = g_emUILogicMode.Build;
        }

        public override void OnModeEnter(params object[] objs)
        {
            Def = ThingMgr.Instance.GetDef(g_emThingType.Building, objs.Length > 0 ? objs[0] as string : null);
            Stuff = objs.Length > 1 ? objs[1] as ThingDef : null;
            MoveThing = objs.Length > 2 ? objs[2] as Thing : null;
            Item = objs.Length > 3 ? objs[3] as ItemThing : null;
            if (Def == null)
            {
                KLog.Err("Build mode without a building def");
                return;
            }
            string what = MoveThing == null ? "建造：" : Item == null ? "移动：" : "安装：";
            HeadMsg(what + (Stuff != null ? Stuff.ThingName : string.Empty) + Def.ThingName + "（右键取消）");
        }

        public override void OnModeStep(int key, float dt)
        {
            ShowMarker(Def != null ? key : 0, CheckPlace(key));
        }

        public override void OnMapClick(Vector3 pos, int key, int bnt)
        {
            if (bnt != 0)
            {
                UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Select);
                return;
            }
            Place(key);
        }

        protected override bool OnRect(List<int> keys, int bnt)
        {
            bool rs = false;
            if (bnt == 0 && MoveThing == null && Def != null && Def.Building.Width <= 1 && Def.Building.Height <= 1)
            {
                foreach (int k in keys)
                {
                    rs |= Place(k);
                }
            }
            return rs;
        }

        /// <summary>Every cell the building would cover is on the map, seen, walkable ground and free of other buildings.</summary>
        public bool CheckPlace(int key)
        {
            if (Def == null || !GridMgr.Inst.KeyVaild(key))
            {
                return false;
            }
            Map map = World.Instance.map;
            GridMgr.Inst.Key2P(key, out int x, out int y);
            for (int i = 0; i < Mathf.Max(1, Def.Building.Width); i++)
            {
                for (int j = 0; j < Mathf.Max(1, Def.Building.Height); j++)
                {
                    int k = GridMgr.Inst.P2Key(x + i, y + j);
                    if (!GridMgr.Inst.KeyVaild(k) || map.IsInDark(k) || !map.CheckDatakeyWalkAble(k))
                    {
                        return false;
                    }
                    Thing b = map.Things.GetThingAtGrid(k, g_emThingType.Building);
                    if (b != null && b != MoveThing)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        bool Place(int key)
        {
            if (!CheckPlace(key))
            {
                return false;
            }
            if (Item != null && MoveThing is BuildingThing packed)
            {
                packed.SetPostion(key);
                ThingMgr.Instance.RemoveThing(Item, false);
            }
            else
            {
                BuildingThing b = ThingMgr.Instance.AddBuilding(key, Def.Name, World.Instance.map, Stuff != null ? Stuff.Name : null);
                if (b != null && MoveThing != null)
                {
                    // Under QuickBuild the new one already stands: the old one goes at once.
                    if (b.IsWorking)
                    {
                        ThingMgr.Instance.RemoveThing(MoveThing);
                    }
                    else
                    {
                        MoveThing.AddCommand("MoveBuilding", b);
                    }
                }
            }
            if (MoveThing != null)
            {
                UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Select);
            }
            return true;
        }
    }
}
