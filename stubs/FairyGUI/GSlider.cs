// Stand-in for FairyGUI.GSlider: a value between 0 and max. Setting value from code raises
// nothing; UserChange(v) is what the player dragging the grip does: it sets the value (kept
// within 0..max) and raises onChanged.

namespace FairyGUI
{
    public class GSlider : GComponent
    {
        public double max = 100;

        private double _value;

        public EventListener onChanged { get; private set; }

        public GSlider()
        {
            onChanged = new EventListener(this);
        }

        public double value
        {
            get { return _value; }
            set { _value = value < 0 ? 0 : (value > max ? max : value); }
        }

        public void UserChange(double v)
        {
            value = v;
            onChanged.Call();
        }
    }
}
