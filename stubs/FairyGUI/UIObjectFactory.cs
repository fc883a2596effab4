// Stand-in for FairyGUI.UIObjectFactory: the classes that UIPackage.CreateObject makes. A class
// registered for a component URL (ui://<Package>/<Component>) is made instead of the
// component's base type; the loader extension is made for every GLoader.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public static class UIObjectFactory
    {
        private static readonly Dictionary<string, Type> _extensions = new Dictionary<string, Type>();

        private static Type _loaderType;

        public static void SetPackageItemExtension(string url, Type type)
        {
            _extensions[url] = type;
        }

        public static void SetLoaderExtension(Type type)
        {
            _loaderType = type;
        }

        internal static Type GetPackageItemExtension(string url)
        {
            Type type;
            _extensions.TryGetValue(url, out type);
            return type;
        }

        // The FairyGUI type of that name (GLoader: the loader extension if set), or null.
        internal static Type GetBaseType(string typeName)
        {
            switch (typeName)
            {
                case "GComponent": return typeof(GComponent);
                case "GButton": return typeof(GButton);
                case "GLabel": return typeof(GLabel);
                case "GList": return typeof(GList);
                case "GComboBox": return typeof(GComboBox);
                case "GTextField": return typeof(GTextField);
                case "GTextInput": return typeof(GTextInput);
                case "GGraph": return typeof(GGraph);
                case "GImage": return typeof(GImage);
                case "GSlider": return typeof(GSlider);
                case "GLoader": return _loaderType != null ? _loaderType : typeof(GLoader);
                default: return null;
            }
        }
    }
}
