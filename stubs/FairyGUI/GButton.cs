// Stand-in for FairyGUI.GButton and ButtonMode: a button's title, icon and selected state. A
// click on a Check button toggles `selected`, on a Radio button sets it, and raises onChanged,
// before the click listeners run; a button inside a GList leaves its selection to the list.
// Setting `selected` from code raises nothing. title/icon go to the child named "title"/"icon"
// when the button has one.

namespace FairyGUI
{
    public enum ButtonMode
    {
        Common,
        Check,
        Radio
    }

    public class GButton : GComponent
    {
        public ButtonMode mode = ButtonMode.Common;

        public bool selected;

        private string _title;

        private string _icon;

        public EventListener onChanged { get; private set; }

        public GButton()
        {
            onChanged = new EventListener(this);
        }

        public string title
        {
            get
            {
                GObject t = GetChild("title");
                return t != null ? t.text : _title;
            }
            set
            {
                GObject t = GetChild("title");
                if (t != null)
                {
                    t.text = value;
                }
                else
                {
                    _title = value;
                }
            }
        }

        public override string text
        {
            get { return title; }
            set { title = value; }
        }

        public override string icon
        {
            get
            {
                GObject i = GetChild("icon");
                return i != null ? i.icon : _icon;
            }
            set
            {
                GObject i = GetChild("icon");
                if (i != null)
                {
                    i.icon = value;
                }
                else
                {
                    _icon = value;
                }
            }
        }

        protected override void OnClickBuiltin(EventContext context)
        {
            if (!(parent is GList))
            {
                if (mode == ButtonMode.Check)
                {
                    selected = !selected;
                    onChanged.Call();
                }
                else if (mode == ButtonMode.Radio && !selected)
                {
                    selected = true;
                    onChanged.Call();
                }
            }
            base.OnClickBuiltin(context);
        }
    }
}
