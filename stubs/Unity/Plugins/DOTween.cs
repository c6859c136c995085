// Stand-in for the DOTween tweening plug-in (DG.Tweening, third party, not available here).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    // There is no animation here: a tween puts its target at the end value as soon as it is made
    // and is complete from then on, so OnComplete callbacks run when they are attached. A tween
    // that loops forever (loops -1) holds its end value and never completes.
    public abstract class Tween
    {
        internal bool m_Endless;
        internal Action m_ApplyStart;

        internal void Complete(TweenCallback callback)
        {
            if (!m_Endless && callback != null)
            {
                callback();
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Action applyEnd, Action applyStart)
        {
            m_ApplyStart = applyStart;
            applyEnd();
        }
    }

    // Its steps have completed by the time they are appended (each tween completes when made).
    public sealed class Sequence : Tween
    {
    }

    public static class DOTween
    {
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.Complete(action);
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, LoopType.Restart);
        }

        // Yoyo loops end where they started after an even number of runs.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (loops < 0)
            {
                t.m_Endless = true;
            }
            else if (loopType == LoopType.Yoyo && loops % 2 == 0 && t.m_ApplyStart != null)
            {
                t.m_ApplyStart();
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return new Tweener(() => target.localScale = endValue, () => target.localScale = start);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            float x = Snap(endValue, snapping);
            return new Tweener(() => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z),
                () => target.localPosition = new Vector3(start.x, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            float y = Snap(endValue, snapping);
            return new Tweener(() => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z),
                () => target.localPosition = new Vector3(target.localPosition.x, start.y, target.localPosition.z));
        }

        // Every finite tween has already completed and endless ones hold their end value, so there
        // is nothing left running to stop.
        public static int DOKill(this Component target, bool complete = false)
        {
            return 0;
        }

        // Likewise no tween is left running to complete.
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return 0;
        }

        internal static float Snap(float v, bool snapping)
        {
            return snapping ? (float)Math.Round(v) : v;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = target.anchoredPosition;
            Vector2 end = new Vector2(ShortcutExtensions.Snap(endValue.x, snapping), ShortcutExtensions.Snap(endValue.y, snapping));
            return new Tweener(() => target.anchoredPosition = end, () => target.anchoredPosition = start);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            Vector2 start = target.anchoredPosition;
            float x = ShortcutExtensions.Snap(endValue, snapping);
            return new Tweener(() => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y),
                () => target.anchoredPosition = new Vector2(start.x, target.anchoredPosition.y));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = target.color.a;
            return new Tweener(() => target.color = WithAlpha(target.color, endValue), () => target.color = WithAlpha(target.color, start));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            float start = target.value;
            float v = ShortcutExtensions.Snap(endValue, snapping);
            return new Tweener(() => target.value = v, () => target.value = start);
        }

        private static Color WithAlpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }
    }
}
