using System.IO;
using UnityEngine;

/// <summary>
/// Blocks levels: the section texts ({"list":[level, ...]}) and the level tool's chapter files.
/// </summary>
public class BlocksLevelManager : BaseLevelHelper<BlocksLevelData>
{
    public BlocksLevelManager() : base(GameType.BLOCKS)
    {
    }

    public override string GetSceneName()
    {
        return "Blocks";
    }

    /// <summary>
    /// Called by playGame when the Blocks scene is already open: builds the new level in place.
    /// </summary>
    public override bool RefreshLevelData()
    {
        BlocksLevelLoader.instance.init();
        return true;
    }

    public static BlocksLevelData getLevel(int sectionId, int levelIndex)
    {
        return new BlocksLevelManager().GetLevelList(sectionId)[levelIndex];
    }

    private static string getChapterPath(int chapterIndex)
    {
        return Path.Combine(Application.persistentDataPath, "blocks_chapter_" + chapterIndex + ".json");
    }

    /// <summary>
    /// Null when the chapter was never saved.
    /// </summary>
    public static BlocksChapterData LoadChapterDataFromGenerator(int chapterIndex)
    {
        string path = getChapterPath(chapterIndex);
        if (!File.Exists(path))
            return null;
        return JsonUtility.FromJson<BlocksChapterData>(File.ReadAllText(path));
    }

    public static bool saveChapterDataToGenerator(BlocksChapterData chapterData)
    {
        try
        {
            File.WriteAllText(getChapterPath(chapterData.chapterIndex), JsonUtility.ToJson(chapterData));
            return true;
        }
        catch (System.Exception ex)
        {
            LogUtil.LogError("saveChapterDataToGenerator:" + ex);
            return false;
        }
    }
}
