using Pelvavik;

/// <summary>
/// The "new game unlocked" announcements that a level-up queued (UIQueueTempData), one at a time,
/// on the home screens: the announcement sets the current game.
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
