// Stand-in for FairyGUI.GButton and ButtonMode: a button's title, icon and selected state. A
// click on a Check button toggles `selected`, on a Radio button sets it, and raises onChanged,
// before the click listeners run; a button inside a GList leaves its selection to the list.
// Setting `selected` from code raises nothing. Its title and icon are kept as a GLabel's (here its
// base class, which spares writing them twice).

namespace FairyGUI
{
    public enum ButtonMode
    {
        Common,
        Check,
        Radio
    }

    public class GButton : GLabel
    {
        public ButtonMode mode = ButtonMode.Common;

        public bool selected;

        public EventListener onChanged { get; private set; }

        public GButton()
        {
            onChanged = new EventListener(this);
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
