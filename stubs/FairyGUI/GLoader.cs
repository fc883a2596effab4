// Stand-in for FairyGUI.GLoader: shows the picture named by `url` (its icon). A url that is not
// a package URL (ui://...) is loaded by LoadExternal, which a loader extension
// (UIObjectFactory.SetLoaderExtension) may override; here it is Resources.Load of the url.
using UnityEngine;

namespace FairyGUI
{
    public class GLoader : GObject
    {
        private string _url;

        public Texture texture;

        // The tint the picture is drawn with.
        public Color color = Color.white;

        public string url
        {
            get { return _url; }
            set
            {
                _url = value;
                texture = null;
                if (!string.IsNullOrEmpty(_url) && !_url.StartsWith("ui://"))
                {
                    LoadExternal();
                }
            }
        }

        public override string icon
        {
            get { return url; }
            set { url = value; }
        }

        protected virtual void LoadExternal()
        {
            texture = Resources.Load<Texture>(url);
        }
    }
}
