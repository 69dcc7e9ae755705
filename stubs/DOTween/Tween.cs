// Part of the small replacement of DOTween for this project: tweens, sequences, eases and their settings.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InOutQuad, OutCubic, OutCirc, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    // A tween waits for its delay, then starts (OnStart), steps (OnUpdate) and completes (OnComplete)
    // after its last loop. Top-level tweens are stepped by DOTween; tweens put in a sequence by it.
    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal bool active = true, paused, started;
        float waited, position;

        internal Tween()
        {
            DOTween.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (complete)
                Finish(true, false);
            Drop();
        }

        // Jumps to the end and calls OnComplete; withCallbacks also calls those of a sequence's parts.
        public void Complete(bool withCallbacks = false)
        {
            Finish(true, withCallbacks);
        }

        // Reads the start values, when the tween starts.
        internal abstract void Begin();

        // Shows the state at the given time after the start (loops included, end excluded).
        internal abstract void Goto(float time);

        // Shows the final state.
        internal abstract void JumpToEnd(bool callbacks);

        // Moves the tween on by dt seconds: delay, start, steps and completion.
        internal void Advance(float dt)
        {
            if (!Live())
                return;
            if (!started)
            {
                waited += dt;
                if (waited < delay)
                    return;
                dt = waited - delay;
                started = true;
                Begin();
                Call(onStart);
                if (!active)
                    return;
            }
            position += dt;
            if (loops >= 0 && position >= duration * loops)
            {
                Finish(true, true);
                return;
            }
            Goto(position);
            Call(onUpdate);
        }

        internal void Finish(bool callbacks, bool nestedCallbacks)
        {
            if (!Live())
                return;
            if (!started)
            {
                started = true;
                Begin();
            }
            JumpToEnd(nestedCallbacks);
            if (callbacks)
                Call(onUpdate);
            if (!active)
                return;
            Drop();
            if (callbacks)
                Call(onComplete);
        }

        internal void Drop()
        {
            active = false;
            DOTween.Remove(this);
        }

        // False once killed or completed; a tween whose target was destroyed is dropped silently.
        bool Live()
        {
            if (active && target is UnityEngine.Object o && o == null)
                Drop();
            return active;
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    // A tween of one value: setup reads the start values and returns what shows an eased progress
    // (0 = start value, 1 = end value, both set exactly).
    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> show;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Begin()
        {
            show = setup();
        }

        internal override void Goto(float time)
        {
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float part = duration > 0 ? time / duration - loop : 1;
            show(Evaluate(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - part : part));
        }

        internal override void JumpToEnd(bool callbacks)
        {
            show(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
        }

        float Evaluate(float p)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            if (p <= 0 || p >= 1)
                return p <= 0 ? 0 : 1;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
                case Ease.OutCubic: return 1 - (1 - p) * (1 - p) * (1 - p);
                case Ease.OutCirc: return UnityEngine.Mathf.Sqrt(1 - (p - 1) * (p - 1));
                case Ease.InBack: return c3 * p * p * p - c1 * p * p;
                case Ease.OutBack: return 1 + c3 * (p - 1) * (p - 1) * (p - 1) + c1 * (p - 1) * (p - 1);
                default: return p * (2 - p);
            }
        }
    }

    // Parts play at their place in time: Append after the end of the sequence so far, Join at the
    // start of the last appended part. Each part reads its start values when it starts.
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> parts = new List<KeyValuePair<float, Tween>>();
        float lastStart, last;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastStart, t);
        }

        Sequence Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            parts.Add(new KeyValuePair<float, Tween>(at, t));
            lastStart = at;
            duration = Math.Max(duration, at + t.delay + t.duration * Math.Max(t.loops, 1));
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Goto(float time)
        {
            foreach (KeyValuePair<float, Tween> part in parts.ToArray())
            {
                if (active && time >= part.Key)
                    part.Value.Advance(time - Math.Max(last, part.Key));
            }
            last = time;
        }

        internal override void JumpToEnd(bool callbacks)
        {
            if (callbacks)
                Goto(duration);
            foreach (KeyValuePair<float, Tween> part in parts.ToArray())
                part.Value.Finish(callbacks, callbacks);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            t.ease = ease;
            return t;
        }

        // loops: how many times to play (-1 = forever); Yoyo plays every second one backwards.
        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType = LoopType.Restart)
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.paused = true;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.paused = false;
            return t;
        }
    }
}
