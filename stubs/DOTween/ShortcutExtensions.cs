// Stand-in for DOTween's shortcut extensions (namespace DG.Tweening): the tweens the game starts
// on an AudioSource's volume, a Camera's orthographic size and position shake, and a
// Transform's position.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return To(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return To(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, delegate
            {
                start = target.position;
            }, delegate(float e, bool done)
            {
                target.position = start + (endValue - start) * e;
            });
        }

        // A float from its value at the first step to endValue.
        private static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, delegate
            {
                start = get();
            }, delegate(float e, bool done)
            {
                set(start + (endValue - start) * e);
            });
        }

        private static readonly System.Random _shakeRandom = new System.Random();

        // Moves the camera off its position in x and y by up to `strength` in a random direction,
        // a new direction `vibrato` times a second (`randomness` is not used); with fadeOut the
        // distance shrinks to 0 by the end. It ends back on the position it started from.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            int shake = -1;
            float ox = 0f;
            float oy = 0f;
            return new Tweener(target, duration, delegate
            {
                start = target.transform.position;
            }, delegate(float e, bool done)
            {
                if (done)
                {
                    target.transform.position = start;
                    return;
                }
                int n = (int)(e * duration * vibrato);
                if (n != shake)
                {
                    shake = n;
                    double angle = _shakeRandom.NextDouble() * 2.0 * Math.PI;
                    ox = (float)Math.Cos(angle);
                    oy = (float)Math.Sin(angle);
                }
                float d = strength * (fadeOut ? 1f - e : 1f);
                target.transform.position = new Vector3(start.x + ox * d, start.y + oy * d, start.z);
            });
        }
    }
}
