// Stand-in for the Unity engine: the host API (EngineLoop) and the frame it runs, in Unity's order.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> s_Starting = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static string s_PendingScene;
        static bool s_InFrame;
        static bool s_FocusSent;
        internal static bool s_QuitAsked;
        internal static bool s_QuitCancelled;

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        public static bool QuitRequested { get; private set; }

        public static void RunFrame()
        {
            s_InFrame = true;
            try
            {
                // Each frame advances time by a fixed 1/targetFrameRate, or 1/60 s when that rate
                // is 0 or less (a rate of 30 gives about 0.033 s), whatever wall time passed;
                // Unity measures how long the frame actually took.
                float step = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
                Time.frameCount++;
                Time.s_UnscaledDelta = step;
                Time.s_Delta = step * Time.timeScale;
                Time.s_Unscaled += step;
                Time.s_Time += Time.s_Delta;

                if (!s_FocusSent)
                {
                    s_FocusSent = true;
                    // OnApplicationFocus(true) goes out once, on the first frame before any Start;
                    // no later focus message is ever sent here, while Unity sends one on every
                    // focus change.
                    Send(m => m.OnApplicationFocus, false, true);
                }
                RunStarts();
                RunFixedSteps();

                // Coroutines waiting on null, a frame, WaitForSeconds or an operation resume here,
                // before Update; Unity resumes them after all Update calls and before LateUpdate.
                Resume(false, false);

                Send(m => m.Update, true);
                Send(m => m.LateUpdate, true);
                Send(m => m.OnPostRender, true);
                Send(m => m.OnGUI, true);
                GUILayout.EndGUI();
                Resume(false, true);

                // Timed destroys run only after OnGUI and the end-of-frame coroutines; Unity
                // carries out Destroy after the Update loop and before rendering.
                RunDestroys();
                if (s_PendingScene != null)
                {
                    string scene = s_PendingScene;
                    s_PendingScene = null;
                    LoadNow(scene);
                }
                if (s_QuitAsked)
                {
                    RunQuit();
                }
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Coroutines.RemoveAll(c => c.m_Done);
            }
            finally
            {
                s_InFrame = false;
            }
        }

        public static void Reset()
        {
            DestroyAll();
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Starting.Clear();
            s_Destroys.Clear();
            s_PendingScene = null;
            s_QuitAsked = false;
            s_QuitCancelled = false;
            QuitRequested = false;
            s_FocusSent = false;
            Time.Reset();
            Input.Reset();
            GUILayout.EndGUI();
            SceneManager.Reset();
            PlayerPrefs.Load();
        }

        static void Call(MonoBehaviour b, MethodInfo method, params object[] args)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // A message to every live behaviour, in the order they woke; OnPostRender only beside an enabled Camera.
        static void Send(Func<MonoBehaviour.Messages, MethodInfo> pick, bool startedOnly, params object[] args)
        {
            int count = s_Behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                MethodInfo method = pick(b.m_Messages);
                if (method == null || !b.m_Live || (startedOnly && !b.m_Started))
                {
                    continue;
                }
                if (method == b.m_Messages.OnPostRender && !(b.GetComponent<Camera>() is Camera camera && camera.enabled))
                {
                    continue;
                }
                Call(b, method, args);
            }
        }

        // Start runs once, before the first Update, when the behaviour is first live at the frame's start.
        static void RunStarts()
        {
            for (int i = 0; i < s_Starting.Count;)
            {
                MonoBehaviour b = s_Starting[i];
                if (b.m_Destroyed)
                {
                    s_Starting.RemoveAt(i);
                }
                else if (b.m_Live)
                {
                    s_Starting.RemoveAt(i);
                    b.m_Started = true;
                    Call(b, b.m_Messages.Start);
                }
                else
                {
                    i++;
                }
            }
        }

        // One FixedUpdate per fixedDeltaTime of scaled time passed, at most 10 a frame.
        static void RunFixedSteps()
        {
            int steps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                // On the 11th step the fixed clock jumps to the current time and the rest are
                // skipped, e.g. 0.5 s behind at 0.02 s steps runs 10 and drops 15; Unity limits
                // catch-up by Time.maximumDeltaTime instead.
                if (++steps > 10)
                {
                    Time.s_FixedTime = Time.s_Time;
                    break;
                }
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                Send(m => m.FixedUpdate, true);
                Resume(true, false);
                Time.s_InFixedStep = false;
            }
        }

        static void Resume(bool fixedStep, bool endOfFrame)
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = s_Coroutines[i];
                if (!c.m_Done && c.Ready(fixedStep, endOfFrame))
                {
                    c.Step();
                }
            }
        }

        internal static void DestroyLater(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + t));
        }

        static void RunDestroys()
        {
            for (int i = 0; i < s_Destroys.Count;)
            {
                KeyValuePair<Object, double> d = s_Destroys[i];
                if (d.Value <= Time.s_Time + 1e-6)
                {
                    s_Destroys.RemoveAt(i);
                    DestroyNow(d.Key);
                }
                else
                {
                    i++;
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            obj.m_Dying = true;
            if (obj is GameObject go)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!(c is Transform))
                    {
                        Retire(c);
                    }
                }
                foreach (Transform child in go.transform.m_Children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component component)
            {
                Retire(component);
                component.gameObject.m_Components.Remove(component);
            }
            obj.m_Destroyed = true;
        }

        static void Retire(Component c)
        {
            c.m_Dying = true;
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                if (b.m_Live)
                {
                    b.m_Live = false;
                    Call(b, b.m_Messages.OnDisable);
                }
                if (b.m_Awoken)
                {
                    Call(b, b.m_Messages.OnDestroy);
                }
            }
            c.m_Destroyed = true;
        }

        static void DestroyAll()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                DestroyNow(go);
            }
        }

        // Awake the first time the object is active, then OnEnable/OnDisable as it goes live or not.
        internal static void Activate(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            GameObject go = c.m_GameObject;
            if (ReferenceEquals(b, null) || ReferenceEquals(go, null) || go.m_Asset || b.m_Dying)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                s_Behaviours.Add(b);
                s_Starting.Add(b);
                Call(b, b.m_Messages.Awake);
                if (b.m_Dying)
                {
                    return;
                }
                active = go.activeInHierarchy;
            }
            bool live = active && b.m_Enabled;
            if (live != b.m_Live)
            {
                b.m_Live = live;
                Call(b, live ? b.m_Messages.OnEnable : b.m_Messages.OnDisable);
            }
            if (!active)
            {
                b.StopAllCoroutines();
            }
        }

        internal static void RefreshActive(GameObject go)
        {
            if (go.m_Asset || go.m_Dying)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Activate(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        internal static void LoadScene(string name)
        {
            if (s_InFrame)
            {
                s_PendingScene = name;
            }
            else
            {
                LoadNow(name);
            }
        }

        static void LoadNow(string name)
        {
            if (!s_Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.m_Parent == null && !go.m_DontDestroy)
                {
                    DestroyNow(go);
                }
            }
            SceneManager.s_Active = new Scene { name = name };
            build();
            SceneManager.RaiseLoaded();
        }

        // OnApplicationQuit everywhere; unless one called CancelQuit, prefs are saved and everything destroyed.
        static void RunQuit()
        {
            s_QuitAsked = false;
            s_QuitCancelled = false;
            Send(m => m.OnApplicationQuit, false);
            if (s_QuitCancelled)
            {
                return;
            }
            Debug.Log("[Engine] quit");
            PlayerPrefs.Save();
            DestroyAll();
            QuitRequested = true;
        }
    }
}
