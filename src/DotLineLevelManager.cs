/// <summary>
/// Level manager of the DOTLINE mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene with the section's levels read.
/// </summary>
public class DotLineLevelManager : BaseLevelHelper<object>
{
    public DotLineLevelManager(GameType gameType) : base(gameType)
    {
    }

    /// <summary>
    /// LevelManager.isGuideLevel asks this for every mode, so it is false unless DOTLINE is the current
    /// mode and its newbie guide is still due.
    /// </summary>
    public static bool IsGuideLevel()
    {
        return LevelManager.gameType == GameType.DOTLINE && GameData.IsForceNewbieGuide(GameType.DOTLINE);
    }

    public override bool RefreshLevelData()
    {
        return false;
    }

    public override string GetSceneName()
    {
        return "DotLine";
    }
}
