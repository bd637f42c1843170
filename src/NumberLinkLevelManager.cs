/// <summary>
/// Level manager of the NUMBERLINK mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene with the section's levels read.
/// </summary>
public class NumberLinkLevelManager : BaseLevelHelper<object>
{
    public NumberLinkLevelManager(GameType gameType) : base(gameType)
    {
    }

    /// <summary>
    /// LevelManager.isGuideLevel asks this for every mode, so it is false unless NUMBERLINK is the current
    /// mode and its newbie guide is still due.
    /// </summary>
    public static bool IsGuideLevel()
    {
        return LevelManager.gameType == GameType.NUMBERLINK && GameData.IsForceNewbieGuide(GameType.NUMBERLINK);
    }

    public override bool RefreshLevelData()
    {
        return false;
    }

    public override string GetSceneName()
    {
        return "NumberLink";
    }
}
