// Stand-in for DOTween's shortcut extension methods (DG.Tweening.ShortcutExtensions and the UI module):
// transform, RectTransform, Graphic and CanvasGroup tweens, and DOKill by target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Tweener FloatTween(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<float>(target, getter, setter, endValue, duration, Lerp));
        }

        /// <summary>Tweens a vector property (a Vector2 one through the implicit conversions, z unused).</summary>
        private static Tweener VectorTween(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return DOTween.Play(new TweenerCore<Vector3>(target, getter, setter, endValue, duration, Lerp));
        }

        /// <summary>Tweens one axis (0 x, 1 y, 2 z) of a vector property; the other axes keep their current values.</summary>
        private static Tweener AxisTween(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration)
        {
            return FloatTween(target, () => getter()[axis], v =>
            {
                Vector3 value = getter();
                value[axis] = v;
                setter(value);
            }, endValue, duration);
        }

        #region Transform

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.localScale, v => target.localScale = v, 2, endValue, duration);
        }

        /// <summary>
        /// DOTween's DOMoveX, DOMoveY, DOLocalMoveY and the DOAnchorPos methods also take an
        /// optional snapping flag, which this stub lacks.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.position, v => target.position = v, 0, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.position, v => target.position = v, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration);
        }

        #endregion

        #region RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return VectorTween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 0, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 1, endValue, duration);
        }

        #endregion

        #region UI

        /// <summary>Tweens the alpha of an Image, Text or other Graphic.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTween(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        #endregion

        /// <summary>Kills the tweens whose target is this component (a transform's tweens for a transform).</summary>
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes an optional complete flag that first completes the
            // tweens; this stub only kills them.
            return TweenManager.KillByTarget(target);
        }
    }
}
