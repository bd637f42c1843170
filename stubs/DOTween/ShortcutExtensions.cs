// Stand-in for the tween library (DG.Tweening): ShortcutExtensions, tweens of a transform and a material
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = from + (endValue - from) * p;
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = from + (endValue - from) * p;
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.y;
                return p =>
                {
                    Vector3 pos = target.position;
                    pos.y = from + (endValue - from) * p;
                    target.position = pos;
                };
            });
        }

        // Fast takes the shorter way round on each axis; FastBeyond360 turns the whole difference.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 d = endValue - from;
                if (mode == RotateMode.Fast) d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
                return p => target.eulerAngles = from + d * p;
            });
        }

        // Moves to endValue in numJumps hops of jumpPower height.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Tweener jump = new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return p =>
                {
                    // Unlike DOTween, which raises fewer than one jump to one, a numJumps of 0
                    // here keeps hop at 0 and gives a straight move; otherwise each hop peaks
                    // halfway, where hop 0.5 gives 4 × jumpPower × 0.25 = jumpPower above the
                    // line.
                    float hop = p * numJumps % 1f;
                    target.position = from + (endValue - from) * p + new Vector3(0f, 4f * jumpPower * hop * (1f - hop), 0f);
                };
            });
            return DOTween.Sequence().Append(jump.SetEase(Ease.Linear));
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // The alpha of a colour, from its value when the tween starts (Material, and UI graphics).
        internal static Tweener Fade(Object target, System.Func<Color> get, System.Action<Color> set, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = get().a;
                return p =>
                {
                    Color c = get();
                    c.a = from + (endValue - from) * p;
                    set(c);
                };
            });
        }

        static float Shortest(float angle)
        {
            return ((angle % 360f) + 540f) % 360f - 180f;
        }
    }
}
