// Stand-in for FairyGUI.GoWrapper: wraps a GameObject to show inside the UI. Dispose destroys
// the wrapped GameObject unless wrapTarget was cleared first.
using UnityEngine;

namespace FairyGUI
{
    public class GoWrapper
    {
        public GameObject wrapTarget;

        public GoWrapper(GameObject go)
        {
            wrapTarget = go;
        }

        public void Dispose()
        {
            if (wrapTarget != null)
            {
                Object.Destroy(wrapTarget);
                wrapTarget = null;
            }
        }
    }
}
