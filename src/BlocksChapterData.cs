using System.Collections.Generic;

/// <summary>
/// A chapter saved by the level tool. The levels sit under "list", so a chapter file reads as a
/// section text too.
/// </summary>
public class BlocksChapterData
{
    public int chapterIndex;
    public List<BlocksLevelData> list = new List<BlocksLevelData>();

    public void setChapterIndex(int chapterIndex)
    {
        this.chapterIndex = chapterIndex;
    }

    public void setLevels(List<BlocksLevelData> levels)
    {
        list = levels;
    }

    public List<BlocksLevelData> getLevels()
    {
        return list;
    }
}
