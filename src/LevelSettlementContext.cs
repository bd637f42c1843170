using Pelvavik;

/// <summary>
/// The results screen writes addedCoin, canClickVideo and videoWatched back while it is shown.
/// </summary>
public class LevelSettlementContext : BaseContext
{
    public bool CompletedNewLevel;
    public int addedCoin;
    public bool canClickVideo = true;
    public bool videoWatched;

    public LevelSettlementContext(bool completedNewLevel) : base(UIType.LevelSettleMentView)
    {
        CompletedNewLevel = completedNewLevel;
    }
}
