// Stand-in for FairyGUI.GTextField: a text; draws nothing.

namespace FairyGUI
{
    public class GTextField : GObject
    {
    }
}
