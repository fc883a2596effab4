// Stand-in for FairyGUI.Window, with the members the game added to it. A window is shown by
// being a child of GRoot. Show(), Show(object[]) and ShowOrUpdate(params object[]) all: add the
// window to GRoot (in front, see GRoot.LockBringTop), run OnInit the first time (so a window it
// shows stands in front of it), raise Shown if it was not shown, then pass the arguments to OnShowUpdate (every call, shown
// already or not). Hide/HideImmediately take it off GRoot and run OnHide (once, only if it was
// shown). OnUpdate runs every frame while it is shown (driven by Stage). The content pane is the
// window's child and takes the window's size.

namespace FairyGUI
{
    public class Window : GComponent
    {
        // The game's switch that keeps windows from being moved.
        public static bool NoMove;

        // The game's hook: raised when any window opens (shown when it wasn't).
        public static event System.Action<Window> Shown;

        public bool modal;

        private bool _inited;

        private GComponent _contentPane;

        private GObject _closeButton;

        public GComponent contentPane
        {
            get { return _contentPane; }
            set
            {
                if (_contentPane != null)
                {
                    RemoveChild(_contentPane);
                }
                _contentPane = value;
                if (_contentPane != null)
                {
                    AddChild(_contentPane);
                    SetSize(_contentPane.width, _contentPane.height);
                }
            }
        }

        // A click on it hides the window.
        public GObject closeButton
        {
            get { return _closeButton; }
            set
            {
                if (_closeButton != null)
                {
                    _closeButton.onClick.Remove(Hide);
                }
                _closeButton = value;
                if (_closeButton != null)
                {
                    _closeButton.onClick.Add(Hide);
                }
            }
        }

        public bool isShowing
        {
            get { return parent != null; }
        }

        protected override void HandleSizeChanged()
        {
            if (_contentPane != null)
            {
                _contentPane.SetSize(width, height);
            }
        }

        public void Show()
        {
            ShowOrUpdate();
        }

        public void Show(object[] objs)
        {
            ShowOrUpdate(objs);
        }

        public void ShowOrUpdate(params object[] objs)
        {
            // Makes sure the stage is there to run OnUpdate each frame.
            _ = Stage.inst;
            bool wasShowing = isShowing;
            GRoot.inst.ShowWindow(this);
            if (!_inited)
            {
                _inited = true;
                OnInit();
            }
            if (!wasShowing)
            {
                UnityEngine.Debug.Log("[FairyGUI] window " + GetType().Name + " shown");
                Shown?.Invoke(this);
            }
            OnShowUpdate(objs);
        }

        public void Hide()
        {
            HideImmediately();
        }

        public void HideImmediately()
        {
            if (parent != null)
            {
                parent.RemoveChild(this);
                OnHide();
            }
        }

        // Puts the window at the bottom left of GRoot.
        public void LeftBottom()
        {
            SetXY(0f, GRoot.inst.height - height);
        }

        public override void Dispose()
        {
            if (isShowing)
            {
                HideImmediately();
            }
            base.Dispose();
        }

        internal void UpdateShown()
        {
            OnUpdate();
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnShowUpdate(params object[] objs)
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnHide()
        {
        }
    }
}
