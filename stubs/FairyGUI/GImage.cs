// Stand-in for FairyGUI.GImage: an image's fill amount; draws nothing.

namespace FairyGUI
{
    public class GImage : GObject
    {
        public float fillAmount = 1f;
    }
}
