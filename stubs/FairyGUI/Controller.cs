// Stand-in for FairyGUI.Controller: a component's page switch (name, selected page).
// Setting selectedIndex to another page raises onChanged.

namespace FairyGUI
{
    public class Controller
    {
        public string name;

        private int _selectedIndex;

        public EventListener onChanged { get; private set; }

        public Controller()
        {
            onChanged = new EventListener(this);
        }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    onChanged.Call();
                }
            }
        }
    }
}
