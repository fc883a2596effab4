// Stand-in for FairyGUI.GRoot: the top of the UI tree. Shown windows are its children (later
// ones in front). Its size is the screen's divided by the content scale factor that
// SetContentScaleFactor works out from the design resolution (1 until it is called); global
// points are screen pixels with y down. While LockBringTop is set (the game's addition), a window
// that is shown goes just under the front-most child instead of in front of it.
using UnityEngine;

namespace FairyGUI
{
    public class GRoot : GComponent
    {
        private static GRoot _inst;

        private int _designX;

        private int _designY;

        private UIContentScaler.ScreenMatchMode _matchMode;

        public bool LockBringTop;

        public static GRoot inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new GRoot();
                    _inst.name = "GRoot";
                }
                return _inst;
            }
        }

        public void SetContentScaleFactor(int designResolutionX, int designResolutionY, UIContentScaler.ScreenMatchMode screenMatchMode)
        {
            _designX = designResolutionX;
            _designY = designResolutionY;
            _matchMode = screenMatchMode;
        }

        internal override float OwnScale
        {
            get
            {
                if (_designX <= 0 || _designY <= 0)
                {
                    return 1f;
                }
                float sx = (float)Screen.width / _designX;
                float sy = (float)Screen.height / _designY;
                switch (_matchMode)
                {
                    case UIContentScaler.ScreenMatchMode.MatchWidth:
                        return sx;
                    case UIContentScaler.ScreenMatchMode.MatchHeight:
                        return sy;
                    default:
                        return Mathf.Min(sx, sy);
                }
            }
        }

        public override float width
        {
            get { return Screen.width / OwnScale; }
        }

        public override float height
        {
            get { return Screen.height / OwnScale; }
        }

        internal void ShowWindow(Window win)
        {
            int index = numChildren;
            if (win.parent == this)
            {
                index--;
            }
            if (LockBringTop && numChildren > 0 && GetChildAt(numChildren - 1) != win)
            {
                index--;
            }
            AddChildAt(win, index);
        }

        // Where a popup goes: under the target (at the mouse when there is none), above it when
        // `downward` is false or, when it is null, when there is no room below; moved left to fit.
        public Vector2 GetPoupPosition(GObject popup, GObject target, object downward)
        {
            Vector2 pos;
            float targetHeight = 0f;
            if (target != null)
            {
                pos = GlobalToLocal(target.LocalToGlobal(new Vector2(0f, 0f)));
                Vector2 scale = target.GetGlobleScale();
                targetHeight = target.height * scale.y / OwnScale;
                pos.y += targetHeight;
            }
            else
            {
                Vector3 mouse = Input.mousePosition;
                pos = GlobalToLocal(new Vector2(mouse.x, Screen.height - mouse.y));
            }
            if (pos.x + popup.width > width)
            {
                pos.x = width - popup.width;
            }
            bool below = downward == null ? pos.y + popup.height <= height : (bool)downward;
            if (!below)
            {
                pos.y = pos.y - targetHeight - popup.height;
            }
            return pos;
        }
    }
}
