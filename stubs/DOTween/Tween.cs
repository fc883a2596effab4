// Stand-in for DOTween's Tween, Tweener and Ease (namespace DG.Tweening): a tween moves its
// target's value from where it is when the tween first steps to the end value over its duration
// in game time (Time.deltaTime, so scaled by Time.timeScale), one step each frame, then
// completes. A tween whose target has been destroyed is killed. The steps come from the Update
// of a hidden DontDestroyOnLoad GameObject "[DOTween]"; if it is destroyed (the engine being
// reset), the running tweens are killed and the next tween makes a new one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutCubic
    }

    public abstract class Tween
    {
        internal Ease ease = Ease.Linear;

        internal bool active = true;

        // The object whose value the tween moves.
        private readonly UnityEngine.Object _target;

        private readonly float _duration;

        // Reads the start value.
        private readonly Action _begin;

        // Sets the value for eased progress e (0 to 1); done is true on the last step.
        private readonly Action<float, bool> _apply;

        private float _elapsed;

        private bool _started;

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float, bool> apply)
        {
            _target = target;
            _duration = duration;
            _begin = begin;
            _apply = apply;
            TweenRunner.Add(this);
        }

        // Returns true once the tween has completed or been killed.
        internal bool Step(float dt)
        {
            if (_target == null)
            {
                active = false;
                return true;
            }
            if (!_started)
            {
                _started = true;
                _begin();
            }
            _elapsed += dt;
            float t = _duration > 0f ? Math.Min(_elapsed / _duration, 1f) : 1f;
            bool done = t >= 1f;
            _apply(Evaluate(t), done);
            if (done)
            {
                active = false;
            }
            return done;
        }

        private float Evaluate(float t)
        {
            if (ease == Ease.InOutCubic)
            {
                if (t < 0.5f)
                {
                    return 4f * t * t * t;
                }
                float f = -2f * t + 2f;
                return 1f - f * f * f / 2f;
            }
            return t;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float, bool> apply)
            : base(target, duration, begin, apply)
        {
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _runner;

        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }
            _tweens.Add(tween);
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.Step(dt))
                {
                    _tweens.Remove(tween);
                }
            }
        }

        private void OnDestroy()
        {
            if (!ReferenceEquals(_runner, this))
            {
                return;
            }
            _runner = null;
            foreach (Tween tween in _tweens)
            {
                tween.active = false;
            }
            _tweens.Clear();
        }
    }
}
