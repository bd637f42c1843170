// Stand-in for the tween library (DG.Tweening): Ease, the curve names (Unset: the default curve)
namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        OutFlash
    }
}
