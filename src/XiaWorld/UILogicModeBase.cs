using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// A mode of the map's mouse logic; UILogicMgr keeps the current one, steps it each frame with
    /// the grid key under the mouse and hands it the map's clicks and drags.
    /// </summary>
    public abstract class UILogicModeBase
    {
        public g_emUILogicMode Mode;
        public UIMainMenuListDef_Data MenuData;

        public virtual void OnModeEnter(params object[] objs)
        {
        }

        public virtual void OnModeStep(int key, float dt)
        {
        }

        public virtual void OnModeLeave()
        {
        }

        public virtual void OnMapClick(Vector3 pos, int key, int bnt)
        {
        }

        public virtual void OnMapDragBegin(Vector3 pos, int key, int bnt)
        {
        }

        public virtual void OnMapDraging(Vector3 pos, int key, int bnt)
        {
        }

        public virtual void OnMapDragEnd(Vector3 pos, int key, int bnt)
        {
        }
    }
}
