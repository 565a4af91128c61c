// Stand-in for DOTween's chained settings and controls (DG.Tweening.TweenSettingsExtensions,
// TweenExtensions).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops forever. Has no effect once the tween has started or is inside a sequence.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (CanSetUp(t))
            {
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (CanSetUp(t))
            {
                t.SetLoops(loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
            }
            return t;
        }

        /// <summary>overshoot: for Back eases; for Elastic eases it is the amplitude.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = overshoot;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
            }
            return t;
        }

        /// <summary>A startup delay, waited once before the first loop.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (CanSetUp(t))
            {
                t.delay = delay;
                t.elapsedDelay = 0f;
                t.delayComplete = delay <= 0f;
            }
            return t;
        }

        /// <summary>The object DOKill and safe mode go by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null)
            {
                t.target = target;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        /// <summary>Also called when the tween is killed by completing.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onKill = action;
            }
            return t;
        }

        private static bool CanSetUp(Tween t)
        {
            return t != null && !t.startupDone && t.sequenceParent == null;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.DoAppend(t);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.DoJoin(t);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active)
            {
                s.DoAppendCallback(callback);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Nested tweens can't be killed alone.</summary>
        public static void Kill(this Tween t)
        {
            // DOTween's Kill also takes an optional complete flag that jumps the tween to its end
            // first. This stub has no such flag, so a killed tween always stays at its current
            // values.
            TweenManager.Kill(t);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && !t.isComplete;
        }

        /// <summary>For coroutines: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            // DOTween returns a YieldInstruction here and logs a warning and gives null for an
            // invalid tween. This stub returns a CustomYieldInstruction that stops waiting at once
            // when the tween is already inactive or complete.
            return new WaitForTweenCompletion(t);
        }

        private sealed class WaitForTweenCompletion : CustomYieldInstruction
        {
            private readonly Tween tween;

            public WaitForTweenCompletion(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return tween.IsPlaying(); }
            }
        }
    }
}
