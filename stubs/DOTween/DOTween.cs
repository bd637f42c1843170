// Stand-in for the tween library (DG.Tweening): DOTween, makes sequences and value tweens and runs every tween on EngineHost.OnFrame
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            EngineHost.OnFrame += Tick;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, () => p => setter(startValue + (endValue - startValue) * p));
        }

        internal static void Add(Tween t)
        {
            running.Add(t);
        }

        // Tweens start on the frame after they are made; tweens inside a sequence are run by it.
        static void Tick()
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.parent == null) t.Advance(Time.deltaTime);
            }
            running.RemoveAll(t => t.parent != null || t.killed || t.completed);
        }
    }
}
