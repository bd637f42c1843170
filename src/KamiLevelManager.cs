/// <summary>
/// Level manager of the KAMI mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene with the section's levels read.
/// </summary>
public class KamiLevelManager : BaseLevelHelper<object>
{
    public KamiLevelManager(GameType gameType) : base(gameType)
    {
    }

    public override bool RefreshLevelData()
    {
        return false;
    }

    public override string GetSceneName()
    {
        return "Kami";
    }
}
