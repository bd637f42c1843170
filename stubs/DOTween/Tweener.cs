// Stand-in for the tween library (DG.Tweening): Tweener, one value run from its start (read when it first runs) to an end value
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> setup;
        Action<float> set;

        // setup reads the start value and returns the setter for a progress.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup) : base(duration)
        {
            this.target = target;
            this.setup = setup;
        }

        // A tweener whose target was destroyed stops.
        internal override bool TargetGone { get { return (object)target != null && target == null; } }

        protected override void Apply(float p)
        {
            if (set == null) set = setup();
            set(p);
        }
    }
}
