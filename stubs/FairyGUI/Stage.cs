// Stand-in for FairyGUI.Stage: the UI's host in the engine. A hidden DontDestroyOnLoad
// GameObject "Stage" carries a behaviour whose Update, each frame, steps the running UI tweens
// and transitions (UI time: Time.unscaledDeltaTime) and then calls OnUpdate of every window
// shown under GRoot. If that GameObject is destroyed (the engine being reset), the running
// tweens and transitions stop and GRoot lets go of its children; the next use makes a new one.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public class Stage
    {
        private static Stage _inst;

        private StageUpdater _runner;

        private Camera _camera;

        internal readonly List<GTweener> tweeners = new List<GTweener>();

        internal readonly List<Transition> transitions = new List<Transition>();

        public static Stage inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new Stage();
                }
                if (_inst._runner == null)
                {
                    GameObject go = new GameObject("Stage");
                    Object.DontDestroyOnLoad(go);
                    _inst._runner = go.AddComponent<StageUpdater>();
                }
                return _inst;
            }
        }

        // The camera the UI is drawn with, made when first asked for.
        public Camera GetRenderCamera()
        {
            if (_camera == null)
            {
                GameObject go = new GameObject("Stage Camera");
                Object.DontDestroyOnLoad(go);
                _camera = go.AddComponent<Camera>();
                _camera.orthographic = true;
            }
            return _camera;
        }

        internal void Step(float dt)
        {
            foreach (GTweener tweener in tweeners.ToArray())
            {
                if (tweener.Step(dt))
                {
                    tweeners.Remove(tweener);
                }
            }
            foreach (Transition transition in transitions.ToArray())
            {
                if (transition.Step(dt))
                {
                    transitions.Remove(transition);
                }
            }
            List<Window> windows = new List<Window>();
            for (int i = 0; i < GRoot.inst.numChildren; i++)
            {
                Window window = GRoot.inst.GetChildAt(i) as Window;
                if (window != null)
                {
                    windows.Add(window);
                }
            }
            foreach (Window window in windows)
            {
                if (window.isShowing)
                {
                    window.UpdateShown();
                }
            }
        }

        internal static void RunnerDestroyed(StageUpdater runner)
        {
            if (_inst == null || !ReferenceEquals(_inst._runner, runner))
            {
                return;
            }
            _inst._runner = null;
            foreach (GTweener tweener in _inst.tweeners)
            {
                tweener.Kill();
            }
            _inst.tweeners.Clear();
            foreach (Transition transition in _inst.transitions)
            {
                transition.playing = false;
            }
            _inst.transitions.Clear();
            GRoot.inst.RemoveChildren();
        }
    }

    internal class StageUpdater : MonoBehaviour
    {
        private void Update()
        {
            Stage.inst.Step(Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            Stage.RunnerDestroyed(this);
        }
    }
}
