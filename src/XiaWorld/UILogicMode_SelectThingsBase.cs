using UnityEngine;
using XiaWorld.UI.InGame;

namespace XiaWorld
{
    /// <summary>
    /// A mode that picks a target on the map: a click finds the thing of GetThingType under the
    /// mouse (an Npc by its collider on layer 10, others by the grid key; None picks the grid
    /// point), checks it with CheckThing, applies it with Apply2Thing and reports with
    /// OnApplyFinish. A right click cancels back to the select mode.
    /// </summary>
    public abstract class UILogicMode_SelectThingsBase : UILogicModeBase
    {
        public bool SelectThing = true;
        public bool CanDrag;
        public bool CheckFog = true;
        public bool CheckMapVaild = true;

        public override void OnModeEnter(params object[] objs)
        {
            SelectThing = true;
            CanDrag = false;
            CheckFog = true;
            CheckMapVaild = true;
        }

        public override void OnMapClick(Vector3 pos, int key, int bnt)
        {
            if (bnt != 0)
            {
                UILogicMgr.Instance.ChangeMode(g_emUILogicMode.Select);
                return;
            }
            if (CheckMapVaild && !GridMgr.Inst.KeyVaild(key))
            {
                return;
            }
            if (CheckFog && World.Instance.map.IsInDark(key))
            {
                return;
            }
            Thing t = SelectThing ? FindThing(pos, key) : null;
            bool did = false;
            if (CheckThing(key, t))
            {
                Apply2Thing(key, t);
                did = true;
            }
            OnApplyFinish(did);
        }

        protected Thing FindThing(Vector3 pos, int key)
        {
            return FindThing(pos, GetThingType(), key);
        }

        protected Thing FindThing(Vector3 pos, g_emThingType type, int key)
        {
            if (type == g_emThingType.None || !GridMgr.Inst.KeyVaild(key) && type != g_emThingType.Npc)
            {
                return null;
            }
            if (type == g_emThingType.Npc)
            {
                Collider2D col = Physics2D.OverlapPoint(pos, 1024);
                NpcView view = col != null ? col.GetComponentInParent<NpcView>() : null;
                return view != null ? view.npc : World.Instance.map.Things.GetThingAtGrid(key, type);
            }
            return World.Instance.map.Things.GetThingAtGrid(key, type);
        }

        protected virtual void Apply2Thing(int key, Thing t)
        {
        }

        protected virtual void OnApplyFinish(bool did)
        {
        }

        protected virtual bool CheckThing(int key, Thing t)
        {
            return t != null || GetThingType() == g_emThingType.None;
        }

        protected virtual g_emThingType GetThingType()
        {
            return g_emThingType.None;
        }
    }
}
