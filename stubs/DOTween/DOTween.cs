// Part of the small replacement of DOTween for this project: the live tweens and the frame loop that steps them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Stops the tweens of the target; complete jumps them to their end first (with OnComplete).
        public static void Kill(object target, bool complete = false)
        {
            foreach (Tween t in Of(target))
                t.Kill(complete);
        }

        public static void Complete(object target, bool withCallbacks = false)
        {
            foreach (Tween t in Of(target))
                t.Complete(withCallbacks);
        }

        public static void CompleteAll()
        {
            foreach (Tween t in tweens.ToArray())
                t.Complete();
        }

        // Drops every tween with no callbacks (destroy: accepted as DOTween has it; nothing else to free here).
        public static void Clear(bool destroy = false)
        {
            foreach (Tween t in tweens.ToArray())
                t.active = false;
            tweens.Clear();
        }

        static List<Tween> Of(object target)
        {
            return tweens.FindAll(t => ReferenceEquals(t.target, target));
        }

        // Registers a new tween; starts the frame loop's runner on first use, or again after it was
        // destroyed (the engine was reset: the tweens of before are dropped).
        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                Clear();
                GameObject go = new GameObject("[DOTween]");
                runner = go.AddComponent<DOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                // Callbacks of earlier tweens may have killed this one or put it in a sequence.
                if (!t.active || t.paused || !tweens.Contains(t))
                    continue;
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Drop();
                }
            }
        }
    }

    // Steps the live tweens once a frame.
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
