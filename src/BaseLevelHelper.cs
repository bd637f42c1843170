/*
 * Generic level loader for one game type. Section JSON from Pelvavik.GameConfig is parsed with
 * JsonUtility into a BaseLevelList<L> and cached per section. playGame stores the selected level
 * in a static field, then either refreshes the active scene or loads it. The cache and the current
 * level are static per closed type L, so helpers with the same L share them.
 */
using System.Collections.Generic;

public abstract class BaseLevelHelper<L> : ILevelManager
{
    protected GameType gameType;

    //当前level数据
    private static L levelData;

    public BaseLevelHelper(GameType gameType)
    {
        this.gameType = gameType;
    }

    /// <summary>
    /// The section argument only picks which section to parse. The level itself is read from
    /// LevelManager.currentSection and currentLevel, so those must be set before this call.
    /// </summary>
    public void playGame(int section, int level)
    {
        InitSectionData(section);

        levelData = GetCurrentLevel();

        // If the target scene is already active, the level is refreshed in place; otherwise the
        // scene is loaded asynchronously.
        if (IsScenceActive())
        {
            RefreshLevelData();
        }
        else
        {
            PelvavikSceneManager.LoadSceneAsync(GetSceneName(), true);
        }

    }

    /// <summary>
    /// 刷新当前关卡
    /// </summary>
    /// <returns></returns>
    public abstract bool RefreshLevelData();

    public abstract string GetSceneName();

    public string SectionName(int section)
    {
        // For example, a gameType whose name is X with section 3 gives "X_3"; this string is the
        // cache key.
        return gameType + "_" + section;
    }

    public bool IsScenceActive()
    {
        return System.String.Equals(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, GetSceneName());
    }

    public string LoadSectionData(int section)
    {
        return Pelvavik.GameConfig.GetSectionStr(gameType, section);
    }

    protected BaseLevelList<L> InitSectionData(int section)
    {
        BaseLevelList<L> baseLevelList;
        var key = SectionName(section);
        // Each key is parsed once; later calls return the cached list without reading the config
        // again.
        if (!levelDataDict.TryGetValue(key, out baseLevelList))
        {
            string json = LoadSectionData(section);
            baseLevelList = UnityEngine.JsonUtility.FromJson<BaseLevelList<L>>(json);
            levelDataDict.Add(key, baseLevelList);
        }
        return baseLevelList;
    }

    public List<L> GetLevelList(int section)
    {
        return InitSectionData(section).list;
    }

    private L GetCurrentLevel()
    {
        List<L> sectionList = GetLevelList(LevelManager.currentSection);

        // A missing list or an index past the end yields default(L), which is null for reference
        // types.
        if (sectionList != null && sectionList.Count > LevelManager.currentLevel)
        {
            return sectionList[LevelManager.currentLevel];
        }
        return default(L);
    }

    public static L GetLevelData()
    {
        return levelData;
    }

    private static Dictionary<string, BaseLevelList<L>> levelDataDict = new Dictionary<string, BaseLevelList<L>>();

}
