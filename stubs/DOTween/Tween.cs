// Stand-in for DG.Tweening.Tween, Tweener and Sequence (DOTween): tweens driven on the engine clock by DOTween's manager.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal bool isSequenced;
        internal bool killed;
        internal bool completed;
        internal float elapsed;
        private bool started;

        // Delay plus every loop (one loop when they are infinite).
        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        // Puts the tween at this time since it began playing, its delay included.
        internal void Goto(float time)
        {
            if (completed || time < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float position = time - delay;
            bool done = duration <= 0f || (loops >= 0 && position >= duration * loops);
            int loop;
            float t;
            if (done)
            {
                loop = Math.Max(loops, 1) - 1;
                t = 1f;
            }
            else
            {
                loop = (int)(position / duration);
                t = (position - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            Apply(Easing.Evaluate(ease, t));
            Call(onUpdate);
            if (done && !killed)
            {
                completed = true;
                Call(onComplete);
            }
        }

        internal static void Call(TweenCallback callback)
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
                // As DOTween's safe mode does, an error in a callback does not stop the other tweens.
                UnityEngine.Debug.LogException(e);
            }
        }

        // Called once, when the delay is over: tweeners read their start value here.
        protected virtual void Startup()
        {
        }

        protected abstract void Apply(float t);

        internal virtual void DoKill()
        {
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T> endFromStart;
        private T startValue;
        private T endValue;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T> endFromStart = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.endFromStart = endFromStart;
            DOTween.Add(this);
        }

        protected override void Startup()
        {
            startValue = getter();
            if (endFromStart != null)
            {
                endValue = endFromStart(startValue);
            }
        }

        protected override void Apply(float t)
        {
            setter(lerp(startValue, endValue, t));
        }
    }

    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(lastStart, tween);
        }

        private Sequence Insert(float start, Tween tween)
        {
            tween.isSequenced = true;
            items.Add(new Item { start = start, tween = tween });
            lastStart = start;
            duration = Math.Max(duration, start + tween.FullDuration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            foreach (Item item in items)
            {
                item.start += interval;
            }
            lastStart += interval;
            duration += interval;
            return this;
        }

        protected override void Apply(float t)
        {
            float time = t * duration;
            foreach (Item item in items.OrderBy(i => i.start).ToList())
            {
                // A later item is skipped, not rewound. When a looping sequence goes back to an
                // earlier time, the tweens that start after that time keep their last value. A
                // nested tween that has completed also ignores further Goto calls. DOTween instead
                // rewinds these tweens and replays them on each loop.
                if (time < item.start)
                {
                    continue;
                }
                if (item.tween != null)
                {
                    if (!item.tween.killed)
                    {
                        item.tween.Goto(Math.Min(time - item.start, item.tween.FullDuration));
                    }
                }
                else if (!item.fired)
                {
                    // The flag is never cleared, so a callback item runs once in the sequence's
                    // lifetime, whereas DOTween calls it again on every loop that passes it.
                    item.fired = true;
                    Call(item.callback);
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.DoKill();
                }
            }
        }
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                case Ease.OutQuart:
                    return 1f - (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f)
                    {
                        return 7.5625f * t * t;
                    }
                    if (t < 2f / 2.75f)
                    {
                        t -= 1.5f / 2.75f;
                        return 7.5625f * t * t + 0.75f;
                    }
                    if (t < 2.5f / 2.75f)
                    {
                        t -= 2.25f / 2.75f;
                        return 7.5625f * t * t + 0.9375f;
                    }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return t;
            }
        }
    }
}
