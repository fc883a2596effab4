using FairyGUI;
using UnityEngine;

namespace XiaWorld.UI.InGame
{
    /// <summary>
    /// The full-screen layer under the windows that takes the mouse on the map: a click (left 0,
    /// right 1) goes to UILogicMgr with the world point and grid key under the mouse.
    /// </summary>
    public class UI_WorldLayer : Window
    {
        public static UI_WorldLayer Instance { get; private set; }

        public UI_WorldLayer()
        {
            Instance = this;
        }

        public Vector3 MousePostion
        {
            get
            {
                Vector3 p = MapCamera.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
                p.z = 0f;
                return p;
            }
        }

        protected override void OnInit()
        {
            contentPane = UIPackage.CreateObject("InGame", "WorldLayer").asCom;
            contentPane.opaque = false;
            contentPane.onClick.Add(() => Click(0));
            contentPane.onRightClick.Add(() => Click(1));
        }

        protected override void OnShowUpdate(params object[] objs)
        {
            MakeFullScreen();
        }

        private void Click(int bnt)
        {
            Vector3 pos = MousePostion;
            UILogicMgr.Instance.OnMapClick(pos, GridMgr.Inst.Postion2Key(pos), bnt);
        }

        public override void Dispose()
        {
            if (Instance == this)
            {
                Instance = null;
            }
            base.Dispose();
        }
    }
}
