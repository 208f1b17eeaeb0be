// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game's scripts call, OnComplete and
// SetEase. Tweens run for real: each frame moves the value from where it was when the tween was
// made towards the end value; OnComplete fires on arrival; a tween whose target was destroyed is
// dropped. A hidden MonoBehaviour kept across scenes drives them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutCirc }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal Action<float> apply;
        internal float duration;
        internal double elapsed;
        internal Ease ease;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetEase(Ease value)
        {
            ease = value;
            return this;
        }
    }

    /// <summary>Runs every tween once a frame.</summary>
    public class TweenDriver : MonoBehaviour
    {
        static TweenDriver driver;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (driver == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            // New tweens start with Ease.Linear here; DOTween's default ease is OutQuad.
            var t = new Tweener { target = target, duration = duration, apply = apply };
            driver.tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                bool done = t.elapsed >= t.duration - 1e-6;
                float p = done ? 1f : (float)(t.elapsed / t.duration);
                if (t.ease == Ease.OutCirc)
                    p = (float)Math.Sqrt(1 - (p - 1) * (p - 1));
                t.apply(p);
                if (done)
                {
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale, to = Vector3.one * endValue;
            return TweenDriver.Add(target, duration, p => target.localScale = Vector3.LerpUnclamped(from, to, p));
        }

        /// <summary>
        /// snapping is ignored in this stub; in DOTween, true rounds the tweened values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.position;
            return TweenDriver.Add(target, duration, p => target.position = Vector3.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOLocalMoveAxis(target, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOLocalMoveAxis(target, 1, endValue, duration);

        static Tweener DOLocalMoveAxis(Transform target, int axis, float endValue, float duration)
        {
            float from = axis == 0 ? target.localPosition.x : target.localPosition.y;
            return TweenDriver.Add(target, duration, p =>
            {
                Vector3 v = target.localPosition;
                float value = from + (endValue - from) * p;
                if (axis == 0)
                    v.x = value;
                else
                    v.y = value;
                target.localPosition = v;
            });
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color from = target.color;
            return TweenDriver.Add(target, duration, p => target.color = Color.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = target.color.a;
            return TweenDriver.Add(target, duration, p => target.color.a = from + (endValue - from) * p);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float from = target.orthographicSize;
            return TweenDriver.Add(target, duration, p => target.orthographicSize = from + (endValue - from) * p);
        }
    }
}
