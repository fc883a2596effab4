using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace XiaWorld
{
    /// <summary>
    /// Reads the def files of Settings/: root element, then List, then one element a def (the
    /// names the caller gives), list items as li; a list left out is null. Defs with a Parent attribute inherit what they
    /// leave unset (null or empty list, int.MinValue, float.MinValue, enum 0) from their parent, then from the
    /// class's static _Base if it has one; parts (nested def classes) are merged field by field.
    /// What is still unset afterwards becomes 0.
    /// </summary>
    public static class DefFile
    {
        static List<T> Load<T>(string path, string root, string item)
        {
            var ov = new XmlAttributeOverrides();
            ov.Add(typeof(DefList<T>), new XmlAttributes { XmlRoot = new XmlRootAttribute(root) });
            var la = new XmlAttributes();
            la.XmlArray = new XmlArrayAttribute("List");
            la.XmlArrayItems.Add(new XmlArrayItemAttribute(item, typeof(T)));
            ov.Add(typeof(DefList<T>), "List", la);
            try
            {
                string txt = GFileUtil.ReadTXT(path, false);
                var list = (DefList<T>)new XmlSerializer(typeof(DefList<T>), ov).Deserialize(new StringReader(txt));
                if (list.List == null)
                    return new List<T>();
                foreach (T def in list.List)
                    Normalize(def);
                return list.List;
            }
            catch (Exception ex)
            {
                KLog.Err("Def file " + path + ": " + ex);
                return new List<T>();
            }
        }

        /// <summary>Loads the files into one table by Name, parents resolved.</summary>
        public static DefDict<T> LoadDict<T>(string root, string item, params string[] paths)
        {
            var dict = new DefDict<T>();
            FieldInfo name = typeof(T).GetField("Name");
            foreach (string path in paths)
            {
                foreach (T def in Load<T>(path, root, item))
                    dict[(string)name.GetValue(def)] = def;
            }
            foreach (T def in dict.Values)
                Resolve(dict, def);
            return dict;
        }

        public static void Resolve<T>(Dictionary<string, T> dict, T def)
        {
            FieldInfo init = typeof(T).GetField("_Init");
            FieldInfo parent = typeof(T).GetField("Parent");
            if (init == null || parent == null || (bool)init.GetValue(def))
                return;
            init.SetValue(def, true);
            string pname = (string)parent.GetValue(def);
            T p;
            if (pname != null && dict.TryGetValue(pname, out p))
            {
                Resolve(dict, p);
                Merge(def, p);
            }
            else
            {
                FieldInfo b = typeof(T).GetField("_Base", BindingFlags.Public | BindingFlags.Static);
                if (b != null)
                    Merge(def, b.GetValue(null));
            }
            Clean(def);
        }

        /// <summary>XmlSerializer gives an empty list for a list left out: it becomes null (unset).</summary>
        static void Normalize(object def)
        {
            foreach (FieldInfo f in def.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(def);
                if (v is System.Collections.IList l)
                {
                    if (l.Count == 0)
                        f.SetValue(def, null);
                    else
                        foreach (object o in l)
                            if (o != null && IsPart(o.GetType()))
                                Normalize(o);
                }
                else if (v != null && IsPart(f.FieldType))
                    Normalize(v);
            }
        }

        static bool Unset(object v)
        {
            return v == null || v is int i && i == int.MinValue || v is float f && f == float.MinValue
                || v is Enum && Convert.ToInt64(v) == 0 || v is System.Collections.ICollection c && c.Count == 0;
        }

        static bool IsPart(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(t);
        }

        static void Merge(object def, object from)
        {
            foreach (FieldInfo f in def.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.Name == "Name" || f.Name == "Parent" || f.Name == "_Init")
                    continue;
                object v = f.GetValue(def);
                object pv = f.GetValue(from);
                if (Unset(v))
                    f.SetValue(def, pv);
                else if (pv != null && IsPart(f.FieldType))
                    Merge(v, pv);
            }
        }

        static void Clean(object def)
        {
            foreach (FieldInfo f in def.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(def);
                if (v is int i && i == int.MinValue)
                    f.SetValue(def, 0);
                else if (v is float fl && fl == float.MinValue)
                    f.SetValue(def, 0f);
                else if (v != null && IsPart(f.FieldType))
                    Clean(v);
            }
        }
    }
}
