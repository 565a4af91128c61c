// Stand-in for DOTween's core types (DG.Tweening: Tween, Tweener, Sequence, delegates, Ease, LoopType).
// Tweens advance on StandIn.OnFrame by Time.deltaTime and really interpolate; safe mode kills a
// tween whose target object was destroyed; StandIn.OnReset drops every tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// DOTween's Ease has many more members, including the Sine, Cubic, Quart, Expo, Circ and
    /// Bounce families. This stub has only these six, and EaseManager.Evaluate treats any value it
    /// has no case for as OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack,
        OutElastic,
        InOutElastic
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        internal float elapsedDelay;
        internal bool delayComplete = true;
        internal Ease easeType = DOTween.defaultEaseType;
        internal float easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude;
        internal float easePeriod = DOTween.defaultEasePeriod;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool isComplete;
        internal bool startupDone;
        internal Sequence sequenceParent;
        // Position on the timeline, loops included, delay excluded.
        internal float elapsed;
        // False until the current loop cycle has been applied once (callbacks at its very start fire then).
        internal bool cycleEntered;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal virtual bool IsTargetGone()
        {
            var unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        /// <summary>Called once, when the tween is first applied (after any delay).</summary>
        internal abstract void Startup();

        /// <summary>Applies the state of loop cycle <paramref name="loop"/> moving from one cycle position to another.</summary>
        internal abstract void ApplyCycle(int loop, float from, float to);

        internal virtual void OnLoopRestart(int newLoop)
        {
        }

        /// <summary>Stops the tween for good (a sequence also stops its children), without callbacks.</summary>
        internal virtual void Deactivate()
        {
            active = false;
        }

        /// <summary>One frame of a top-level tween.</summary>
        internal void Update(float deltaTime)
        {
            if (IsTargetGone())
            {
                TweenManager.Kill(this);
                return;
            }
            if (!delayComplete)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
                delayComplete = true;
            }
            Goto(elapsed + deltaTime);
            // Completion always kills the tween here. DOTween kills a completed tween only while
            // its autoKill is set (the default), so a tween given SetAutoKill(false) would stay
            // alive there but not in this stub.
            if (isComplete && active)
            {
                TweenManager.Kill(this);
            }
        }

        /// <summary>Moves to a timeline position, passing through every loop in between.</summary>
        internal void Goto(float to)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            float full = FullDuration;
            if (to > full)
            {
                to = full;
            }
            if (to < 0f)
            {
                to = 0f;
            }
            if (duration <= 0f)
            {
                ApplyCycle(loops > 0 ? loops - 1 : 0, 0f, 0f);
                cycleEntered = true;
                elapsed = 0f;
                SetComplete();
                return;
            }

            int currentLoop = LoopOf(elapsed);
            float currentPos = elapsed - currentLoop * duration;
            int endLoop = LoopOf(to);
            float endPos = to - endLoop * duration;
            if (to >= elapsed)
            {
                while (currentLoop < endLoop && active)
                {
                    ApplyCycle(currentLoop, currentPos, duration);
                    currentLoop++;
                    currentPos = 0f;
                    cycleEntered = false;
                    OnLoopRestart(currentLoop);
                }
                if (!active)
                {
                    return;
                }
                ApplyCycle(endLoop, currentPos, endPos);
            }
            else
            {
                ApplyCycle(endLoop, endLoop == currentLoop ? currentPos : duration, endPos);
            }
            elapsed = to;
            if (to >= full)
            {
                SetComplete();
            }
            else
            {
                isComplete = false;
            }
        }

        /// <summary>Back to the start values, as before the first update (used when a parent sequence restarts).</summary>
        internal void Rewind()
        {
            if (!startupDone)
            {
                return;
            }
            Goto(0f);
            cycleEntered = false;
            isComplete = false;
        }

        private void SetComplete()
        {
            if (isComplete)
            {
                return;
            }
            isComplete = true;
            Invoke(onComplete);
        }

        private int LoopOf(float position)
        {
            if (position <= 0f)
            {
                return 0;
            }
            int loop = (int)Math.Ceiling(position / duration) - 1;
            if (loop < 0)
            {
                loop = 0;
            }
            if (loops > 0 && loop > loops - 1)
            {
                loop = loops - 1;
            }
            return loop;
        }

        /// <summary>Runs a callback as DOTween's safe mode does: an exception is logged (as an error here), not thrown.</summary>
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }

        internal abstract void ApplyValue(float easedFraction);

        internal override void ApplyCycle(int loop, float from, float to)
        {
            if (!active || IsTargetGone())
            {
                return;
            }
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            float fraction;
            if (duration <= 0f)
            {
                fraction = backwards ? 0f : 1f;
            }
            else
            {
                float time = backwards ? duration - to : to;
                fraction = EaseManager.Evaluate(easeType, time, duration, easeOvershootOrAmplitude, easePeriod);
            }
            try
            {
                ApplyValue(fraction);
            }
            catch (Exception e)
            {
                // As in DOTween's safe mode, a failing target ends the tween instead of breaking the frame.
                Debug.LogException(e);
                if (sequenceParent == null)
                {
                    TweenManager.Kill(this);
                }
                else
                {
                    active = false;
                }
            }
        }
    }

    /// <summary>A tweener of one value read by a getter and written by a setter.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private T startValue;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            if (IsTargetGone())
            {
                return;
            }
            try
            {
                startValue = getter();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                active = false;
            }
        }

        internal override void ApplyValue(float easedFraction)
        {
            setter(lerp(startValue, endValue, easedFraction));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float position;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastInsertTime;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void DoInsert(float position, Tween tween)
        {
            if (tween == null || tween.sequenceParent != null || tween.startupDone || startupDone)
            {
                return;
            }
            TweenManager.Remove(tween);
            position += tween.delay;
            tween.delay = 0f;
            tween.elapsedDelay = 0f;
            tween.delayComplete = true;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            tween.sequenceParent = this;
            lastInsertTime = position;
            items.Add(new Item { position = position, tween = tween });
            float end = position + tween.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
        }

        internal void DoAppend(Tween tween)
        {
            DoInsert(duration, tween);
        }

        internal void DoJoin(Tween tween)
        {
            DoInsert(lastInsertTime, tween);
        }

        internal void DoAppendCallback(TweenCallback callback)
        {
            if (startupDone || callback == null)
            {
                return;
            }
            items.Add(new Item { position = duration, callback = callback });
        }

        internal override void Startup()
        {
        }

        internal override void ApplyCycle(int loop, float from, float to)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                MoveChildren(duration - from, duration - to);
            }
            else
            {
                MoveChildren(from, to);
            }
        }

        internal override void OnLoopRestart(int newLoop)
        {
            if (loopType != LoopType.Restart)
            {
                return;
            }
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].tween != null && items[i].tween.active)
                {
                    items[i].tween.Rewind();
                }
            }
        }

        /// <summary>Children run by their place on the timeline; callbacks fire when passed.</summary>
        private void MoveChildren(float from, float to)
        {
            bool includeFrom = !cycleEntered;
            cycleEntered = true;
            bool forward = to >= from;
            float low = forward ? from : to;
            float high = forward ? to : from;
            for (int n = 0; n < items.Count && active; n++)
            {
                Item item = items[forward ? n : items.Count - 1 - n];
                if (item.callback != null)
                {
                    bool passed = forward
                        ? (item.position > from || (includeFrom && item.position >= from)) && item.position <= to
                        : item.position < from && item.position >= to;
                    if (passed)
                    {
                        Invoke(item.callback);
                    }
                    continue;
                }
                Tween child = item.tween;
                if (child.active && item.position <= high && item.position + child.FullDuration >= low)
                {
                    child.Goto(Math.Min(Math.Max(to - item.position, 0f), child.FullDuration));
                }
            }
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.Deactivate();
                }
            }
        }
    }

    /// <summary>Keeps the playing top-level tweens and advances them each frame.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static void Add(Tween tween)
        {
            if (!hooked)
            {
                hooked = true;
                StandIn.OnFrame += Update;
                StandIn.OnReset += Clear;
            }
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Kill(Tween tween)
        {
            if (tween == null || !tween.active || tween.sequenceParent != null)
            {
                return;
            }
            tween.Deactivate();
            tweens.Remove(tween);
            Tween.Invoke(tween.onKill);
        }

        internal static int KillByTarget(object target)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    Kill(tween);
                    count++;
                }
            }
            return count;
        }

        private static void Update(float deltaTime)
        {
            // Tweens created while this frame's tweens run (e.g. in a callback) start next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && tween.sequenceParent == null)
                {
                    // Every active top-level tween gets the raw frame delta. This stub has no
                    // pausing and no global or per-tween timeScale, all of which DOTween applies
                    // before advancing a tween.
                    tween.Update(deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        private static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.Deactivate();
            }
            tweens.Clear();
        }
    }

    /// <summary>Robert Penner's easing equations, as DOTween uses them (time in seconds).</summary>
    internal static class EaseManager
    {
        private const float TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Ease ease, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float t = time / duration;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((overshootOrAmplitude + 1f) * t - overshootOrAmplitude);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((overshootOrAmplitude + 1f) * t + overshootOrAmplitude) + 1f;
                case Ease.OutElastic:
                {
                    if (time <= 0f)
                    {
                        return 0f;
                    }
                    if (t >= 1f)
                    {
                        return 1f;
                    }
                    float p = period == 0f ? duration * 0.3f : period;
                    float a;
                    float s = ElasticShift(overshootOrAmplitude, p, out a);
                    return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * duration - s) * TwoPi / p) + 1f;
                }
                case Ease.InOutElastic:
                {
                    if (time <= 0f)
                    {
                        return 0f;
                    }
                    float half = time / (duration * 0.5f);
                    if (half >= 2f)
                    {
                        return 1f;
                    }
                    float p = period == 0f ? duration * (0.3f * 1.5f) : period;
                    float a;
                    float s = ElasticShift(overshootOrAmplitude, p, out a);
                    half -= 1f;
                    if (half < 0f)
                    {
                        return -0.5f * (a * (float)Math.Pow(2, 10 * half) * (float)Math.Sin((half * duration - s) * TwoPi / p));
                    }
                    return a * (float)Math.Pow(2, -10 * half) * (float)Math.Sin((half * duration - s) * TwoPi / p) * 0.5f + 1f;
                }
                default:
                    // OutQuad (DOTween's default ease).
                    return -t * (t - 2f);
            }
        }

        private static float ElasticShift(float amplitude, float period, out float usedAmplitude)
        {
            if (amplitude < 1f)
            {
                usedAmplitude = 1f;
                return period / 4f;
            }
            usedAmplitude = amplitude;
            return period / TwoPi * (float)Math.Asin(1f / amplitude);
        }
    }
}
