// Stand-in for FairyGUI.GComboBox: the item texts and values of a drop-down (from the package
// text's `items=` / `values=`) and the one selected. Setting selectedIndex or value from code
// raises nothing; UserSelect(index) is what the player picking an item does: it selects it and
// raises onChanged.

namespace FairyGUI
{
    public class GComboBox : GComponent
    {
        public string[] items = new string[0];

        public string[] values = new string[0];

        public int selectedIndex = -1;

        public EventListener onChanged { get; private set; }

        public GComboBox()
        {
            onChanged = new EventListener(this);
        }

        public string value
        {
            get
            {
                return selectedIndex >= 0 && selectedIndex < values.Length ? values[selectedIndex] : null;
            }
            set
            {
                selectedIndex = System.Array.IndexOf(values, value);
            }
        }

        public override string text
        {
            get
            {
                return selectedIndex >= 0 && selectedIndex < items.Length ? items[selectedIndex] : string.Empty;
            }
            set
            {
                selectedIndex = System.Array.IndexOf(items, value);
            }
        }

        public void UserSelect(int index)
        {
            selectedIndex = index;
            onChanged.Call();
        }
    }
}
