using Pelvavik;

/// <summary>
/// The "new game unlocked" announcements that a level-up queued (UIQueueTempData), one at a time,
/// on Home and the section list, never over a level.
/// </summary>
public class UnLockNewGameLogic : BaseMonoSingleton<UnLockNewGameLogic>, IDiaplayDialog
{
    public bool NeedShow()
    {
        return UIQueueTempData.HasWaitShowUnlockGame() && !PelvavikSceneManager.IsGame();
    }

    public bool Show()
    {
        ContextManager.Instance.Push(new UnLockNewGameContext(UIQueueTempData.UnlockGameQueue.Dequeue()));
        return true;
    }
}
