// Stand-in for FairyGUI.GLabel: a component with a title and an icon, which go to its child
// named "title"/"icon" when it has one.

namespace FairyGUI
{
    public class GLabel : GComponent
    {
        public string title
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// With no title child this stub keeps the text on the label; FairyGUI's GLabel returns
        /// null and ignores a set.
        /// </summary>
        public override string text
        {
            get
            {
                GObject t = GetChild("title");
                return t != null ? t.text : base.text;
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
                    base.text = value;
                }
            }
        }

        public override string icon
        {
            get
            {
                GObject i = GetChild("icon");
                return i != null ? i.icon : base.icon;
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
                    base.icon = value;
                }
            }
        }
    }
}
