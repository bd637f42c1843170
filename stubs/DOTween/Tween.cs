// Stand-in for the tween library (DG.Tweening): Tween, the base of tweeners and sequences, run on the engine stand-in's frame clock
using System;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal Action onStart, onComplete;
        internal Sequence parent;
        internal bool killed, started, completed;
        internal float position = -1f;
        float elapsed;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTween.Add(this);
        }

        public void Kill()
        {
            killed = true;
        }

        internal virtual bool TargetGone { get { return false; } }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            Goto(elapsed);
        }

        // Puts the tween at time t of its whole run (all loops); loops of -1 never end.
        internal void Goto(float t)
        {
            if (killed || TargetGone)
            {
                killed = true;
                return;
            }
            position = t;
            if (!started)
            {
                started = true;
                if (onStart != null) onStart();
            }
            bool done = loops >= 0 && t >= duration * loops;
            int loop = done ? Math.Max(loops - 1, 0) : (duration > 0f ? (int)(t / duration) : 0);
            float p = done || duration <= 0f ? 1f : (t - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            Apply(EaseManager.Evaluate(ease, p));
            if (done && !completed)
            {
                completed = true;
                if (onComplete != null) onComplete();
            }
        }

        // p: eased progress of the current loop, 0 at the start value, 1 at the end value.
        protected abstract void Apply(float p);
    }
}
