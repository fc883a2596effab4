// Stand-in for FairyGUI.GObject: the state of one UI object (name, data, position, size,
// visibility, text), its listeners and its place in the tree under GRoot. Draws nothing.
// Coordinates: a point in an object is offset by the x, y of each ancestor; GRoot scales by its
// content scale factor into screen pixels (y down).
using UnityEngine;

namespace FairyGUI
{
    /// <summary>
    /// Keeps one UI object's state in plain fields, along with its listeners and its parent link.
    /// SetSize calls HandleSizeChanged so subclasses can react, the coordinate methods walk up the
    /// parent chain, and onClick's built-in step hands a click on a list child to that list before
    /// the listeners run.
    /// </summary>
    public class GObject
    {
        public string name = string.Empty;

        public object data;

        public object data2;

        public object data3;

        public object data4;

        public string tooltips;

        public bool visible = true;

        public bool grayed;

        public bool touchable = true;

        /// <summary>
        /// pivotX and pivotY are only stored here. In FairyGUI the pivot is the point the object
        /// scales and rotates around, but no coordinate method in this stub uses it.
        /// </summary>
        public float pivotX;

        public float pivotY;

        private float _x;

        private float _y;

        private float _width;

        private float _height;

        private string _text;

        private string _icon;

        // The package URL this object was created from (the key of a list's pool).
        internal string resourceURL;

        public EventListener onClick { get; private set; }

        public EventListener onRightClick { get; private set; }

        public GObject()
        {
            onClick = new EventListener(this);
            onClick.builtin = OnClickBuiltin;
            onRightClick = new EventListener(this);
        }

        public GComponent parent { get; internal set; }

        public GRoot root
        {
            get
            {
                GObject p = this;
                while (p != null)
                {
                    GRoot r = p as GRoot;
                    if (r != null)
                    {
                        return r;
                    }
                    p = p.parent;
                }
                return GRoot.inst;
            }
        }

        public bool enabled
        {
            get { return !grayed && touchable; }
            set
            {
                grayed = !value;
                touchable = value;
            }
        }

        /// <summary>
        /// Unlike FairyGUI, whose base GObject returns null for text and icon and ignores a set,
        /// this stub stores both for any object.
        /// </summary>
        public virtual string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public virtual string icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public Vector2 xy
        {
            get { return new Vector2(_x, _y); }
            set { SetXY(value.x, value.y); }
        }

        public Vector3 position
        {
            get { return new Vector3(_x, _y, 0f); }
            set { SetXY(value.x, value.y); }
        }

        public virtual float width
        {
            get { return _width; }
            set { SetSize(value, _height); }
        }

        public virtual float height
        {
            get { return _height; }
            set { SetSize(_width, value); }
        }

        public void SetXY(float xv, float yv)
        {
            _x = xv;
            _y = yv;
        }

        public void SetSize(float wv, float hv)
        {
            _width = wv;
            _height = hv;
            HandleSizeChanged();
        }

        protected virtual void HandleSizeChanged()
        {
        }

        public void Center()
        {
            GComponent r = parent != null ? parent : root;
            SetXY((r.width - width) / 2f, (r.height - height) / 2f);
        }

        public void MakeFullScreen()
        {
            SetSize(GRoot.inst.width, GRoot.inst.height);
        }

        // The product of the scales from this object up to the top: GRoot's content scale factor
        // for an object shown under GRoot, 1 for a detached one.
        public Vector2 GetGlobleScale()
        {
            float s = 1f;
            GObject p = this;
            while (p != null)
            {
                s *= p.OwnScale;
                p = p.parent;
            }
            return new Vector2(s, s);
        }

        internal virtual float OwnScale
        {
            get { return 1f; }
        }

        public Vector2 LocalToGlobal(Vector2 pt)
        {
            float px = pt.x;
            float py = pt.y;
            GObject p = this;
            while (p != null)
            {
                px = p._x + px * p.OwnScale;
                py = p._y + py * p.OwnScale;
                p = p.parent;
            }
            return new Vector2(px, py);
        }

        public Vector2 GlobalToLocal(Vector2 pt)
        {
            Vector2 origin = LocalToGlobal(new Vector2(0f, 0f));
            Vector2 scale = GetGlobleScale();
            return new Vector2((pt.x - origin.x) / scale.x, (pt.y - origin.y) / scale.y);
        }

        public GTweener TweenMove(Vector2 endValue, float duration)
        {
            Vector2 start = xy;
            return GTweener.Start(duration, delegate(float t)
            {
                SetXY(start.x + (endValue.x - start.x) * t, start.y + (endValue.y - start.y) * t);
            });
        }

        public GTweener TweenResize(Vector2 endValue, float duration)
        {
            float sw = width;
            float sh = height;
            return GTweener.Start(duration, delegate(float t)
            {
                SetSize(sw + (endValue.x - sw) * t, sh + (endValue.y - sh) * t);
            });
        }

        // A click on an object in a list makes the list handle it as a click on its item.
        protected virtual void OnClickBuiltin(EventContext context)
        {
            GList list = parent as GList;
            if (list != null)
            {
                list.ClickItem(this);
            }
        }

        public bool isDisposed { get; private set; }

        public virtual void Dispose()
        {
            isDisposed = true;
            if (parent != null)
            {
                parent.RemoveChild(this);
            }
        }

        public GComponent asCom
        {
            get { return this as GComponent; }
        }

        public GButton asButton
        {
            get { return this as GButton; }
        }

        public GLabel asLabel
        {
            get { return this as GLabel; }
        }

        public GList asList
        {
            get { return this as GList; }
        }

        public GGraph asGraph
        {
            get { return this as GGraph; }
        }
    }
}
