// Stand-in for FairyGUI.GTextInput: an editable text and the pattern (`restrict`) its input is
// kept to. Setting `text` is what typing into it does.

namespace FairyGUI
{
    public class GTextInput : GTextField
    {
        public string restrict;
    }
}
