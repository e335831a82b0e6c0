// Stand-in for DOTween (DG.Tweening): tweens that interpolate over the engine's simulated time, one frame at a time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        OutQuart
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onComplete;
        internal bool active = true;
        private bool started;
        private float elapsed;

        // Reads the start value once the delay has passed.
        internal abstract void Startup();

        // Sets the target to the value at eased progress k (0 = start, 1 = end).
        internal abstract void Apply(float k);

        internal void Advance(float deltaTime)
        {
            if (TargetDestroyed())
            {
                active = false;
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay) return;
            float time = elapsed - delay;
            if (loops > 0 && time >= duration * loops)
            {
                DoComplete(true);
                return;
            }
            try
            {
                StartOnce();
                int loop = duration > 0 ? (int)(time / duration) : 0;
                GoTo(loop, duration > 0 ? time / duration - loop : 1);
            }
            catch (Exception e)
            {
                active = false;
                Debug.LogException(e);
            }
        }

        // Jumps to the end of the last loop and ends the tween (ended tweens are killed, as DOTween's autoKill does).
        internal void DoComplete(bool withCallbacks)
        {
            if (!active) return;
            active = false;
            if (TargetDestroyed()) return;
            try
            {
                StartOnce();
                GoTo(Math.Max(loops, 1) - 1, 1);
                if (withCallbacks && onComplete != null) onComplete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void StartOnce()
        {
            if (started) return;
            started = true;
            Startup();
        }

        private void GoTo(int loop, float position)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) position = 1 - position;
            Apply(curve != null ? curve.Evaluate(position) : Evaluate(ease, position));
        }

        private bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return target != null && o == null;
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        // Makes the tween run from its end value to the current one, jumping to the end value now.
        internal abstract void SetFrom();
    }

    public sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;
        private T endValue;
        private bool isFrom;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            if (!isFrom) startValue = getter();
        }

        internal override void Apply(float k)
        {
            setter(lerp(startValue, endValue, k));
        }

        internal override void SetFrom()
        {
            isFrom = true;
            startValue = endValue;
            endValue = getter();
            setter(startValue);
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent runner;

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k));
        }

        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color>(getter, setter, endValue, duration, (a, b, k) =>
                new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k)));
        }

        internal static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, k) =>
                new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k)));
        }

        private static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
                if (tween.active) tween.Advance(deltaTime);
            tweens.RemoveAll(t => !t.active);
        }
    }

    // The hidden DontDestroyOnLoad object that advances every tween once per frame.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
