// Stand-in for the Unity engine: MonoBehaviour (script messages found by name, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly Messages m_Messages;
        internal bool m_Awoken;
        internal bool m_Started;
        // OnEnable has run and OnDisable not since: awake, enabled and on an active object.
        internal bool m_Live;

        public MonoBehaviour()
        {
            m_Messages = Messages.For(GetType());
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.m_Done = true;
                }
            }
        }

        // The script's own message methods, looked up once per type (private ones included).
        internal sealed class Messages
        {
            /// <summary>
            /// Only these twelve messages are looked up, unlike Unity, which also sends others such
            /// as OnValidate and OnBecameVisible.
            /// </summary>
            internal MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy;
            internal MethodInfo OnGUI, OnPostRender, OnApplicationQuit, OnApplicationFocus;

            static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

            internal static Messages For(Type type)
            {
                if (!s_Cache.TryGetValue(type, out Messages m))
                {
                    m = new Messages
                    {
                        Awake = Find(type, "Awake"),
                        Start = Find(type, "Start"),
                        Update = Find(type, "Update"),
                        LateUpdate = Find(type, "LateUpdate"),
                        FixedUpdate = Find(type, "FixedUpdate"),
                        OnEnable = Find(type, "OnEnable"),
                        OnDisable = Find(type, "OnDisable"),
                        OnDestroy = Find(type, "OnDestroy"),
                        OnGUI = Find(type, "OnGUI"),
                        OnPostRender = Find(type, "OnPostRender"),
                        OnApplicationQuit = Find(type, "OnApplicationQuit"),
                        OnApplicationFocus = Find(type, "OnApplicationFocus", typeof(bool))
                    };
                    s_Cache[type] = m;
                }
                return m;
            }

            static MethodInfo Find(Type type, string name, params Type[] args)
            {
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                    if (m != null)
                    {
                        return m;
                    }
                }
                return null;
            }
        }
    }
}
