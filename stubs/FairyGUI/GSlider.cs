// Stand-in for FairyGUI.GSlider: a value kept within 0..max. Setting value from code raises
// nothing; onChanged is for the player dragging the grip, which nothing here does.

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
    }
}
