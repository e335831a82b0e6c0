// Stand-in for DOTween (DG.Tweening): shortcut, settings and control extension methods.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.color.a, x =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, x);
            }, endValue, duration), target);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration), target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration), target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // Euler angles are interpolated one by one from what localEulerAngles reads back (0 to
            // 360), so a turn from 350 to 10 degrees goes 340 degrees backwards here, while
            // DOTween's default RotateMode.Fast takes the short way, 20 degrees forwards.
            return On(DOTween.To(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration), target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        }

        // A tween with a target stops quietly once that object is destroyed.
        private static Tweener On(Tweener tween, Object target)
        {
            tween.target = target;
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.SetFrom();
            return t;
        }
    }

    // Control methods accept a null tween and do nothing with it, as DOTween does.
    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active;
        }

        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            // A tween with infinite loops is also jumped to its end and ended here, while
            // DOTween's Complete leaves such a tween running.
            if (t != null) t.DoComplete(withCallbacks);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            if (complete) t.DoComplete(true);
            t.active = false;
        }
    }
}
