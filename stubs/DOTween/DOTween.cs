// Stand-in for DOTween's static entry class (DG.Tweening.DOTween): generic tweens and sequences.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Constants here; in DOTween these are public static fields one can change.
        /// </summary>
        internal const Ease defaultEaseType = Ease.OutQuad;
        internal const float defaultEaseOvershootOrAmplitude = 1.70158f;
        internal const float defaultEasePeriod = 0f;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        internal static T Play<T>(T tween) where T : Tween
        {
            TweenManager.Add(tween);
            return tween;
        }
    }
}
