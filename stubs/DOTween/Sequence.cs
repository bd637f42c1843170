// Stand-in for the tween library (DG.Tweening): Sequence, tweens placed on one timeline
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() : base(0f)
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        // An endless tween inside a sequence plays one loop.
        public Sequence Insert(float atPosition, Tween t)
        {
            // Unlike DOTween, which refuses a tween already added to a sequence, this stub takes
            // it again and gives it a new parent.
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration * t.loops);
            return this;
        }

        protected override void Apply(float p)
        {
            float time = p * duration;
            foreach (KeyValuePair<float, Tween> item in items)
            {
                Tween t = item.Value;
                float local = Math.Max(0f, Math.Min(time - item.Key, t.duration * t.loops));
                if ((time < item.Key && !t.started) || local == t.position) continue;
                t.Goto(local);
            }
        }
    }
}
