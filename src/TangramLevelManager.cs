/// <summary>
/// Tangram levels: a section's text is a BaseLevelList of LevelData.
/// </summary>
public class TangramLevelManager : BaseLevelHelper<LevelData>
{
    public const string SCENE_NAME = "Tangram";

    public TangramLevelManager() : base(GameType.TANGRAM)
    {
    }

    /// <summary>
    /// With the Tangram scene already open, the loader builds the new level in place.
    /// </summary>
    public override bool RefreshLevelData()
    {
        if (TangramLevelLoader.instance == null)
        {
            return false;
        }
        TangramLevelLoader.instance.init();
        return true;
    }

    public override string GetSceneName()
    {
        return SCENE_NAME;
    }

    public static LevelData getLevel(int sectionId, int levelIndex)
    {
        return new TangramLevelManager().GetLevelList(sectionId)[levelIndex];
    }
}
