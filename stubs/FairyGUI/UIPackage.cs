// Stand-in for FairyGUI.UIPackage: a UI package read from a plain text description, and the
// making of its components.
//
// AddPackage(path) reads the TextAsset Resources.Load<TextAsset>(path) (e.g. "UIData/InGame" is
// Resources/UIData/InGame.txt) and records the package under its name; adding the same path
// again returns the package already read. The text, one item a line (leading spaces ignored;
// blank lines and lines starting with # skipped; words separated by spaces):
//
//   package <Name>                                  first line: the package's name
//   component <Name> <BaseType> [attributes]        starts a component of the package
//     child <name> <Type> [attributes]              a child of the component, in drawing order
//     controller <name> <pageCount>                 a controller (selectedIndex starts at 0; the
//                                                   page count is not kept)
//     transition <name> <duration>                  a transition; duration in seconds (e.g. 0.5)
//
// <BaseType> is GComponent, GButton, GLabel or GComboBox. A child's <Type> is one of the FairyGUI
// types GComponent, GButton, GLabel, GList, GComboBox, GTextField, GTextInput, GGraph, GImage,
// GLoader, GSlider, or the name of a component of the same package, or a ui://<Package>/<Component> URL.
// Attributes (key=value, no spaces), on a component line (its defaults) or on a child line:
//   size=W,H        width and height (default 0,0)
//   xy=X,Y          position in the parent (default 0,0)
//   visible=false   starts hidden
//   grayed=true     starts grayed (it can still be clicked)
//   mode=Check      GButton: Common (default), Check or Radio
//   item=<Name>     GList: its defaultItem, a component of the package or a ui:// URL
//   items=a,b,c     GComboBox: item texts (comma separated)
//   values=x,y,z    GComboBox: item values
//   selected=N      GComboBox: the selected index (default 0 when it has items, else -1)
//
// Example:
//   package InGame
//   component GameMenu GComponent size=1440,900
//     child n6 GButton
//     child n35 GButton mode=Check
//     child n16 GComboBox items=Easy,Normal,Hard values=EasyFate,NormalFate,HardFate
//     child n22 GList item=LoadLable
//     child bbg Frame
//     controller c1 3
//     transition t2 0.5
//   component LoadLable GButton
//     child n113 GButton
//   component Frame GComponent
//     child n5 GButton
//
// Component URLs are ui://<Package>/<Component> (GetItemURL). CreateObject(package, component)
// and CreateObjectFromURL(url) make an instance of the class registered for the URL with
// UIObjectFactory.SetPackageItemExtension, or else of the base type; give it its children (each
// made the same way and named by the child name, with the child line's attributes), controllers
// and transitions, apply the component line's attributes, then call ConstructFromXML(xml) on it.
// An unknown package or component gives null.
using System;
using System.Collections.Generic;
using System.Globalization;
using FairyGUI.Utils;
using UnityEngine;

namespace FairyGUI
{
    public class UIPackage
    {
        private static readonly Dictionary<string, UIPackage> _byPath = new Dictionary<string, UIPackage>();

        private static readonly Dictionary<string, UIPackage> _byName = new Dictionary<string, UIPackage>();

        private readonly Dictionary<string, XML> _components = new Dictionary<string, XML>();

        public string name { get; private set; }

        public static UIPackage AddPackage(string assetPath)
        {
            UIPackage pkg;
            if (_byPath.TryGetValue(assetPath, out pkg))
            {
                return pkg;
            }
            TextAsset asset = Resources.Load<TextAsset>(assetPath);
            if (asset == null)
            {
                throw new Exception("FairyGUI: Cannot load ui package in '" + assetPath + "'");
            }
            pkg = Parse(asset.text);
            _byPath[assetPath] = pkg;
            _byName[pkg.name] = pkg;
            return pkg;
        }

        public static string GetItemURL(string pkgName, string resName)
        {
            return "ui://" + pkgName + "/" + resName;
        }

        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg;
            if (!_byName.TryGetValue(pkgName, out pkg))
            {
                return null;
            }
            return pkg.CreateObject(resName);
        }

        public static GObject CreateObjectFromURL(string url)
        {
            string path = url.Substring("ui://".Length);
            int slash = path.IndexOf('/');
            return CreateObject(path.Substring(0, slash), path.Substring(slash + 1));
        }

        private static UIPackage Parse(string text)
        {
            UIPackage pkg = new UIPackage();
            XML current = null;
            foreach (string rawLine in text.Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                switch (words[0])
                {
                    case "package":
                        pkg.name = words[1];
                        break;
                    case "component":
                        current = new XML();
                        current.name = words[1];
                        current.baseType = words[2];
                        current.attributes = words;
                        pkg._components[current.name] = current;
                        break;
                    case "child":
                        current.children.Add(words);
                        break;
                    case "controller":
                        current.controllers.Add(words);
                        break;
                    case "transition":
                        current.transitions.Add(words);
                        break;
                    default:
                        throw new FormatException("FairyGUI: unknown line in package text: " + line);
                }
            }
            return pkg;
        }

        private GObject CreateObject(string resName)
        {
            XML xml;
            if (!_components.TryGetValue(resName, out xml))
            {
                return null;
            }
            string url = GetItemURL(name, resName);
            Type type = UIObjectFactory.GetPackageItemExtension(url);
            if (type == null)
            {
                type = UIObjectFactory.GetBaseType(xml.baseType);
            }
            GComponent obj = (GComponent)Activator.CreateInstance(type);
            obj.name = resName;
            obj.resourceURL = url;
            foreach (string[] words in xml.children)
            {
                GObject child = CreateChild(words[2]);
                child.name = words[1];
                ApplyAttributes(child, words);
                obj.AddChild(child);
            }
            foreach (string[] words in xml.controllers)
            {
                Controller controller = new Controller();
                controller.name = words[1];
                obj.AddController(controller);
            }
            foreach (string[] words in xml.transitions)
            {
                Transition transition = new Transition();
                transition.name = words[1];
                transition.duration = float.Parse(words[2], CultureInfo.InvariantCulture);
                obj.AddTransition(transition);
            }
            ApplyAttributes(obj, xml.attributes);
            obj.ConstructFromXML(xml);
            return obj;
        }

        private GObject CreateChild(string typeName)
        {
            Type type = UIObjectFactory.GetBaseType(typeName);
            if (type != null)
            {
                return (GObject)Activator.CreateInstance(type);
            }
            GObject obj = typeName.StartsWith("ui://") ? CreateObjectFromURL(typeName) : CreateObject(typeName);
            if (obj == null)
            {
                throw new FormatException("FairyGUI: unknown type '" + typeName + "' in package " + name);
            }
            return obj;
        }

        // Reads the key=value words of a component or child line.
        private void ApplyAttributes(GObject obj, string[] words)
        {
            bool selectedGiven = false;
            foreach (string word in words)
            {
                int eq = word.IndexOf('=');
                if (eq < 0)
                {
                    continue;
                }
                string key = word.Substring(0, eq);
                string value = word.Substring(eq + 1);
                switch (key)
                {
                    case "size":
                        obj.SetSize(ParseFloat(value, 0), ParseFloat(value, 1));
                        break;
                    case "xy":
                        obj.SetXY(ParseFloat(value, 0), ParseFloat(value, 1));
                        break;
                    case "visible":
                        obj.visible = bool.Parse(value);
                        break;
                    case "grayed":
                        obj.grayed = bool.Parse(value);
                        break;
                    case "mode":
                        ((GButton)obj).mode = (ButtonMode)Enum.Parse(typeof(ButtonMode), value);
                        break;
                    case "item":
                        ((GList)obj).defaultItem = value.StartsWith("ui://") ? value : GetItemURL(name, value);
                        break;
                    case "items":
                        ((GComboBox)obj).items = value.Split(',');
                        break;
                    case "values":
                        ((GComboBox)obj).values = value.Split(',');
                        break;
                    case "selected":
                        ((GComboBox)obj).selectedIndex = int.Parse(value, CultureInfo.InvariantCulture);
                        selectedGiven = true;
                        break;
                    default:
                        throw new FormatException("FairyGUI: unknown attribute '" + word + "' in package " + name);
                }
            }
            GComboBox combo = obj as GComboBox;
            if (combo != null && !selectedGiven && combo.items.Length > 0 && combo.selectedIndex < 0)
            {
                combo.selectedIndex = 0;
            }
        }

        private static float ParseFloat(string pair, int index)
        {
            return float.Parse(pair.Split(',')[index], CultureInfo.InvariantCulture);
        }
    }
}
