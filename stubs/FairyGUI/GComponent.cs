// Stand-in for FairyGUI.GComponent: an object holding children (in drawing order), controllers
// and transitions, as made by UIPackage.CreateObject from the package text. ConstructFromXML is
// called last, when children, controllers and transitions are in place.
using System.Collections.Generic;
using FairyGUI.Utils;

namespace FairyGUI
{
    public class GComponent : GObject
    {
        private readonly List<GObject> _children = new List<GObject>();

        private readonly List<Controller> _controllers = new List<Controller>();

        private readonly List<Transition> _transitions = new List<Transition>();

        public bool opaque = true;

        public int numChildren
        {
            get { return _children.Count; }
        }

        public GObject AddChild(GObject child)
        {
            return AddChildAt(child, _children.Count);
        }

        public virtual GObject AddChildAt(GObject child, int index)
        {
            if (child.parent == this)
            {
                SetChildIndex(child, index);
                return child;
            }
            if (child.parent != null)
            {
                child.parent.RemoveChild(child);
            }
            _children.Insert(index, child);
            child.parent = this;
            return child;
        }

        public GObject RemoveChild(GObject child)
        {
            int index = _children.IndexOf(child);
            if (index >= 0)
            {
                RemoveChildAt(index);
            }
            return child;
        }

        public GObject RemoveChildAt(int index)
        {
            GObject child = _children[index];
            _children.RemoveAt(index);
            child.parent = null;
            return child;
        }

        public void RemoveChildren()
        {
            while (_children.Count > 0)
            {
                RemoveChildAt(_children.Count - 1);
            }
        }

        public GObject GetChild(string name)
        {
            return _children.Find(c => c.name == name);
        }

        public GObject GetChildAt(int index)
        {
            return _children[index];
        }

        public int GetChildIndex(GObject child)
        {
            return _children.IndexOf(child);
        }

        // The index is kept within the children, as the last place at most.
        public void SetChildIndex(GObject child, int index)
        {
            int old = _children.IndexOf(child);
            // A child not held here is ignored without error in this stub, while FairyGUI's
            // SetChildIndex throws an ArgumentException for it.
            if (old < 0)
            {
                return;
            }
            _children.RemoveAt(old);
            _children.Insert(System.Math.Clamp(index, 0, _children.Count), child);
        }

        internal void AddController(Controller controller)
        {
            _controllers.Add(controller);
        }

        public Controller GetController(string name)
        {
            return _controllers.Find(c => c.name == name);
        }

        public Controller GetControllerAt(int index)
        {
            return _controllers[index];
        }

        internal void AddTransition(Transition transition)
        {
            _transitions.Add(transition);
        }

        public Transition GetTransition(string name)
        {
            return _transitions.Find(t => t.name == name);
        }

        public virtual void ConstructFromXML(XML xml)
        {
        }

        public override void Dispose()
        {
            foreach (GObject child in _children.ToArray())
            {
                child.Dispose();
            }
            base.Dispose();
        }
    }
}
