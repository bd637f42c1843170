// Stand-in for the tween library (DG.Tweening): RotateMode
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }
}
