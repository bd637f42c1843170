/*
 * The context for UnLockGameView, carrying whether the unlock is a temporary one.
 */
using Pelvavik;

public class UnLockGameContext : BaseContext
{
    public bool IsTempUnlock;

    public UnLockGameContext(bool isTempUnlock) : base(UIType.UnLockGameView)
    {
        IsTempUnlock = isTempUnlock;
    }
}
