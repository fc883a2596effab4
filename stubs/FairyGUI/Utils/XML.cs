// Stand-in for FairyGUI.Utils.XML: here, the description of one package component as read from
// the package text (see UIPackage): its name, base type, size and the lines for its children,
// controllers and transitions. GComponent.ConstructFromXML receives it.
using System.Collections.Generic;

namespace FairyGUI.Utils
{
    public class XML
    {
        public string name;

        internal string baseType;

        internal string[] attributes = new string[0];

        internal List<string[]> children = new List<string[]>();

        internal List<string[]> controllers = new List<string[]>();

        internal List<string[]> transitions = new List<string[]>();
    }
}
