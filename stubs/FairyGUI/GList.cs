// Stand-in for FairyGUI.GList: a component whose children are items made from `defaultItem`
// (a package URL, the `item=` of the package text), kept in a pool when removed to it and
// reused by AddItemFromPool. A click on an item makes a button item the one selected, then
// raises onClickItem (data = the item) and onChanged. Setting selectedIndex from code raises
// nothing; an item added to the list starts unselected.
using System.Collections.Generic;

namespace FairyGUI
{
    public class GList : GComponent
    {
        public string defaultItem;

        private readonly Dictionary<string, Stack<GObject>> _pool = new Dictionary<string, Stack<GObject>>();

        public EventListener onClickItem { get; private set; }

        public EventListener onChanged { get; private set; }

        public GList()
        {
            onClickItem = new EventListener(this);
            onChanged = new EventListener(this);
        }

        public GObject AddItemFromPool()
        {
            GObject item = null;
            Stack<GObject> pooled;
            if (_pool.TryGetValue(defaultItem, out pooled) && pooled.Count > 0)
            {
                item = pooled.Pop();
            }
            else
            {
                item = UIPackage.CreateObjectFromURL(defaultItem);
            }
            return AddChild(item);
        }

        private void RemoveChildToPoolAt(int index)
        {
            GObject item = RemoveChildAt(index);
            string url = item.resourceURL != null ? item.resourceURL : defaultItem;
            Stack<GObject> pooled;
            if (!_pool.TryGetValue(url, out pooled))
            {
                pooled = new Stack<GObject>();
                _pool[url] = pooled;
            }
            pooled.Push(item);
        }

        public void RemoveChildrenToPool()
        {
            while (numChildren > 0)
            {
                RemoveChildToPoolAt(numChildren - 1);
            }
        }

        public int numItems
        {
            get { return numChildren; }
            set
            {
                while (numChildren < value)
                {
                    AddItemFromPool();
                }
                while (numChildren > value)
                {
                    RemoveChildToPoolAt(numChildren - 1);
                }
            }
        }

        public override GObject AddChildAt(GObject child, int index)
        {
            GButton button = child as GButton;
            if (button != null)
            {
                button.selected = false;
            }
            return base.AddChildAt(child, index);
        }

        public int selectedIndex
        {
            get
            {
                for (int i = 0; i < numChildren; i++)
                {
                    GButton button = GetChildAt(i) as GButton;
                    if (button != null && button.selected)
                    {
                        return i;
                    }
                }
                return -1;
            }
            set
            {
                for (int i = 0; i < numChildren; i++)
                {
                    GButton button = GetChildAt(i) as GButton;
                    if (button != null)
                    {
                        button.selected = i == value;
                    }
                }
            }
        }

        internal void ClickItem(GObject item)
        {
            if (item is GButton)
            {
                selectedIndex = GetChildIndex(item);
            }
            onClickItem.Call(item);
            onChanged.Call();
        }
    }
}
