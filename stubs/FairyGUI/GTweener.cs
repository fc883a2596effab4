// Stand-in for FairyGUI.GTweener: one running UI tween (TweenMove/TweenResize), moving its value
// linearly to the end value over its duration in UI time (unscaled), stepped each frame by the
// stage. IsPlaying is true until it reaches the end.
using System;

namespace FairyGUI
{
    public class GTweener
    {
        private float _duration;

        private float _elapsed;

        private Action<float> _apply;

        private bool _playing;

        internal static GTweener Start(float duration, Action<float> apply)
        {
            GTweener tweener = new GTweener();
            tweener._duration = duration;
            tweener._apply = apply;
            tweener._playing = true;
            Stage.inst.tweeners.Add(tweener);
            return tweener;
        }

        public bool IsPlaying()
        {
            return _playing;
        }

        // Returns true once it has reached the end.
        internal bool Step(float dt)
        {
            _elapsed += dt;
            float t = _duration > 0f ? Math.Min(_elapsed / _duration, 1f) : 1f;
            _apply(t);
            if (t < 1f)
            {
                return false;
            }
            _playing = false;
            return true;
        }

        internal void Kill()
        {
            _playing = false;
        }
    }
}
