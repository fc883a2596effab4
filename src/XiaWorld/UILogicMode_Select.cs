using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The default mode: a left click selects what is under the mouse (an Npc first, then a
    /// building, an item, a plant, else the area on the cell); a right click clears the selection.
    /// JustThing, when not -1, lets only the thing with that ID be selected (the tutorial).
    /// </summary>
    public class UILogicMode_Select : UILogicMode_SelectThingsBase
    {
        public static UILogicMode_Select Instance { get; private set; }

        static readonly g_emThingType[] s_Order = { g_emThingType.Npc, g_emThingType.Building, g_emThingType.Item, g_emThingType.Plant };

        public int JustThing = -1;
        public Thing CurSelectThing { get; private set; }
        public AreaBase CurSelectArea { get; private set; }

        public UILogicMode_Select()
        {
            Mode = g_emUILogicMode.Select;
            Instance = this;
        }

        public override void OnMapClick(Vector3 pos, int key, int bnt)
        {
            if (bnt != 0)
            {
                ClearSelect();
                return;
            }
            Thing sel = null;
            foreach (g_emThingType type in s_Order)
            {
                sel = FindThing(pos, type, key);
                if (sel != null && !sel.IsHide)
                {
                    break;
                }
                sel = null;
            }
            if (JustThing != -1 && (sel == null || sel.ID != JustThing))
            {
                return;
            }
            CurSelectThing = sel;
            CurSelectArea = sel == null && GridMgr.Inst.KeyVaild(key) ? AreaMgr.Instance.CheckArea(key, null) : null;
            EventMgr.Instance.EventTrigger(g_emEvent.ThingUpdate, sel);
        }

        public void ClearSelect()
        {
            CurSelectThing = null;
            CurSelectArea = null;
        }
    }
}
