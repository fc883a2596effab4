// Stand-in for FairyGUI.GLabel: a component with a title and an icon, which go to its child
// named "title"/"icon" when it has one.

namespace FairyGUI
{
    public class GLabel : GComponent
    {
        private string _title;

        private string _icon;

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
    }
}
