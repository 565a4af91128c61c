// Stand-in for DOTween's static entry class (DG.Tweening.DOTween): generic tweens and sequences.
namespace DG.Tweening
{
    public static class DOTween
    {
        internal const Ease defaultEaseType = Ease.OutQuad;
        internal const float defaultEaseOvershootOrAmplitude = 1.70158f;
        internal const float defaultEasePeriod = 0f;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Play(new TweenerCore<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            TweenManager.Add(sequence);
            return sequence;
        }

        internal static Tweener Play(Tweener tweener)
        {
            TweenManager.Add(tweener);
            return tweener;
        }
    }
}
