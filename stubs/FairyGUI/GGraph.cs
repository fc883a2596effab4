// Stand-in for FairyGUI.GGraph: a placeholder that holds a wrapped native object.

namespace FairyGUI
{
    public class GGraph : GObject
    {
        private GoWrapper _nativeObject;

        public void SetNativeObject(GoWrapper obj)
        {
            _nativeObject = obj;
        }
    }
}
