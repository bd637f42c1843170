// Stand-in for the tween library (DG.Tweening): LoopType
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }
}
