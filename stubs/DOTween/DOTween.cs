// DOTween stand-in (plain, not the real DOTween): the tweens the scripts start. They advance on
// Host.AfterUpdate with scaled time, take their start value on their first update, ease OutQuad
// (or by an AnimationCurve), land on the end value, then run OnComplete. A tween whose target was
// destroyed stops silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        static readonly List<Tweener> active = new List<Tweener>();

        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action start;
        readonly Action<float> apply;
        float elapsed;
        bool started;
        AnimationCurve curve;
        TweenCallback onComplete;

        // `apply` gets the eased fraction; exactly 1 means "set the end value".
        internal Tweener(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
            active.Add(this);
            Host.AfterUpdate -= Tick;
            Host.AfterUpdate += Tick;
        }

        public Tweener SetEase(AnimationCurve animCurve)
        {
            curve = animCurve;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        static void Tick(float deltaTime)
        {
            foreach (Tweener t in active.ToArray())
            {
                if (!t.Step(deltaTime))
                {
                    active.Remove(t);
                }
            }
        }

        // False when the tween is over.
        bool Step(float deltaTime)
        {
            if (target == null)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                start();
            }
            elapsed += deltaTime;
            float f = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
            if (f >= 1f)
            {
                apply(curve != null ? Ease(1f) : 1f);
                if (onComplete != null)
                {
                    try
                    {
                        onComplete();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return false;
            }
            apply(Ease(f));
            return true;
        }

        float Ease(float f)
        {
            if (curve == null)
            {
                return f * (2f - f);
            }
            float end = curve.length > 0 ? curve.keys[curve.length - 1].time : 1f;
            return curve.Evaluate(f * end);
        }

        internal static float Lerp(float a, float b, float e)
        {
            return e == 1f ? b : a + (b - a) * e;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return e == 1f ? b : a + (b - a) * e;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.position,
                e => target.position = Tweener.Lerp(from, endValue, e));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localPosition,
                e => target.localPosition = Tweener.Lerp(from, endValue, e));
        }

        // Each angle turns the short way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                from = target.eulerAngles;
                to = from + new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
            }, e => target.rotation = Quaternion.Euler(e == 1f ? endValue : Tweener.Lerp(from, to, e)));
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Vector3 to = new Vector3(endValue, endValue, endValue);
            return new Tweener(target, duration, () => from = target.localScale,
                e => target.localScale = Tweener.Lerp(from, to, e));
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.fieldOfView,
                e => target.fieldOfView = Tweener.Lerp(from, endValue, e));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0f;
            endValue = Math.Max(0f, Math.Min(1f, endValue));
            return new Tweener(target, duration, () => from = target.fillAmount,
                e => target.fillAmount = Tweener.Lerp(from, endValue, e));
        }

        // Shakes the camera's local position in its X-Y plane, fading out, then puts it back.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f,
            int vibrato = 10, float randomness = 90f)
        {
            // In this stub, vibrato and randomness are ignored, and each frame moves to a fresh
            // random direction at the fading size. In DOTween, vibrato sets how many shakes happen
            // and randomness how far their directions stray.
            Transform t = target.transform;
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = t.localPosition, e =>
            {
                if (e >= 1f)
                {
                    t.localPosition = from;
                    return;
                }
                float angle = UnityEngine.Random.Range(0f, 2f * (float)Math.PI);
                float size = strength * (1f - e);
                t.localPosition = from + t.localRotation * new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f) * size;
            });
        }
    }
}
