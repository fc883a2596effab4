// Stand-in for FairyGUI.Transition: a component's named animation of a given duration. Play
// runs it for that long in UI time (unscaled), stepped each frame by the stage, then calls the
// completion callback. Playing it again while it plays starts it over with the new callback.

namespace FairyGUI
{
    public delegate void PlayCompleteCallback();

    public class Transition
    {
        public string name;

        public float duration;

        private float _elapsed;

        private PlayCompleteCallback _onComplete;

        internal bool playing;

        public void Play(PlayCompleteCallback onComplete = null)
        {
            _elapsed = 0f;
            _onComplete = onComplete;
            if (!playing)
            {
                playing = true;
                Stage.inst.transitions.Add(this);
            }
        }

        // Returns true once it has completed.
        internal bool Step(float dt)
        {
            _elapsed += dt;
            if (_elapsed < duration)
            {
                return false;
            }
            playing = false;
            PlayCompleteCallback callback = _onComplete;
            _onComplete = null;
            if (callback != null)
            {
                callback();
            }
            return true;
        }
    }
}
