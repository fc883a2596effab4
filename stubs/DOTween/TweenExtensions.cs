// Stand-in for DOTween's tween settings and controls (namespace DG.Tweening): SetEase, and
// WaitForCompletion, which a coroutine yields to wait until the tween has completed or been
// killed.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitWhile(() => t.active);
        }
    }
}
