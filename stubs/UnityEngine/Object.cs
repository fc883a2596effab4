// Stand-in for the Unity engine: Object (names, deferred Destroy, Instantiate, the null of a destroyed object).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        string m_Name;
        int m_Id = ++s_NextId;
        internal bool m_Destroyed;
        internal bool m_Dying;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null)
            {
                return;
            }
            EngineLoop.DestroyLater(obj, t);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored, so an asset goes to DestroyNow like a scene object,
        /// unlike Unity, which refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj == null)
            {
                return;
            }
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The root of the target's hierarchy is marked, unlike Unity, which applies
                // DontDestroyOnLoad only to a root object or a component on one and warns
                // otherwise.
                go.transform.root.gameObject.m_DontDestroy = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null);
        }

        // A GameObject (or a component's GameObject) is copied with its children and components;
        // fields that point inside the copied hierarchy are pointed at the copies, then Awake runs.
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // MemberwiseClone copies every field, so [NonSerialized] and private fields keep
                // the original's values and share its references, unlike Unity, which leaves them
                // as the constructor sets them.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Id = ++s_NextId;
                copy.name = original.name + "(Clone)";
                CopyFields(original.GetType(), original, copy, null);
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c.GetType(), c, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.SetPositionAndRotation(position ?? source.transform.position, rotation ?? source.transform.rotation);
            EngineLoop.RefreshActive(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    Component copy = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                    if (c is Behaviour b)
                    {
                        ((Behaviour)copy).m_Enabled = b.m_Enabled;
                    }
                    map[c] = copy;
                }
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneTree(source.transform.GetChild(i).gameObject, go.transform, map);
            }
            return go;
        }

        // Engine types keep all their state, scripts their public fields, as Unity serializes them; [NonSerialized] ones stay as constructed.
        static void CopyFields(Type type, object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A script's private [SerializeField] fields are not copied, but its public
                    // readonly fields are, unlike Unity, which serializes the former and skips the
                    // latter.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || (f.IsPublic && Serializable(f.FieldType))))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        // What Unity serializes of a script: values, strings, objects, arrays, List<T>, [Serializable] classes.
        static bool Serializable(Type t)
        {
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>);
            }
            return t.IsValueType || t.IsArray || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // A [Serializable] class value comes back as the same reference, so the original and
            // the copy share one instance, unlike Unity, which gives the copy its own.
            return value;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }
    }
}
