using System.Linq;
using Pelvavik;

/// <summary>
/// Sections that need coins to play: locked until the sections before them in their list (normal
/// or extended) are completed (the first of a list: never), or until bought. Bought sections are
/// saved as "TYPE_id" names.
/// </summary>
public class GameLockData : MonoSingleton<GameLockData>
{
    GameUnlockData mBoughtSections;

    GameUnlockData BoughtSections
    {
        get
        {
            if (mBoughtSections == null)
            {
                mBoughtSections = new GameUnlockData("PUZZLEBOX_UNLOCK_SECTIONS", false);
                mBoughtSections.ReadUnlockData();
            }
            return mBoughtSections;
        }
    }

    public bool IsLock(GameType gameType, int sectionId, bool log = false)
    {
        var section = GameConfig.GetSection(gameType, sectionId);
        bool isLock = section != null && section.NeedUnlock && !BoughtSections.IsUnlock(gameType + "_" + sectionId)
            && !SectionsBeforeCompleted(gameType, section);
        if (log)
        {
            LogUtil.Log("GameLockData.IsLock " + gameType + "_" + sectionId + ":" + isLock);
        }
        return isLock;
    }

    // False for the first section of its list: with none before it, a section opens only when bought.
    bool SectionsBeforeCompleted(GameType gameType, ResponseSection section)
    {
        var before = GameConfig.GetGameInfo(gameType).GetSections(section.IsExtend()).TakeWhile(s => s.Id != section.Id).ToList();
        return before.Count > 0 && before.All(s => GameData.GetCompletedSectionCount(gameType, s.Id) >= s.Count);
    }

    public void UnlockSection(GameType gameType, int sectionId)
    {
        BoughtSections.DoUnlockGame(gameType + "_" + sectionId, enUnlockGameType.buy, false);
    }
}
