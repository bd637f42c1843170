// Stand-in for the tween library (DG.Tweening.Core.Easing): EaseManager, the ease curves
namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        // Linear as is; every other curve eases out (quadratic). Both end exactly at 1.
        public static float Evaluate(Ease ease, float p)
        {
            return ease == Ease.Linear ? p : p * (2f - p);
        }
    }
}
