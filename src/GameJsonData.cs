/*
 * Stores per-game-type progress in three serializable holders: completed levels grouped by
 * section, unlocked game names, and the furthest level entered per section. GameLevelData keeps
 * its state in a list that is serialized as "sections" and answers count queries against
 * GameConfig. GameUnlockData and GameEnterLevelRecordData write their state to HPrefs after each
 * change. A game type is the key throughout, and each class has a swap method that exchanges the
 * data stored under two types.
 */
using System;
using System.Collections.Generic;
using Pelvavik;
using Newtonsoft.Json;
public class GameLevelData
{
    [JsonProperty("sections")]
    public List<GameSectionsData> mLevelProgress = new List<GameSectionsData>();
    public GameLevelData() { }

    public GameSectionsData GetSectionsData(GameType gameType)
    {
        return mLevelProgress.Find(s => s.eGameType == gameType);
    }

    /// <summary>
    /// Returns null when the game type has no entry, and otherwise hands the lookup to that entry.
    /// </summary>
    public GameSectionData GetSectionData(GameType gameType, int sectionId)
    {
        var progressData = GetSectionsData(gameType);
        return progressData == null ? null : progressData.GetSectionData(sectionId);
    }

    /// <summary>
    /// Creates the game-type entry and the section on demand. A new section starts with this level
    /// as its only completed level and returns true. An existing section leaves both the update and
    /// the result to SetLastCompletedLevelId.
    /// </summary>
    public bool SetLevelCompleted(GameType gameType, int sectionId, int levelId)
    {
        var progressData = GetSectionsData(gameType);
        if (progressData == null)
        {
            progressData = new GameSectionsData(gameType);
            mLevelProgress.Add(progressData);
        }
        var sectionData = progressData.gameSections.Find(s => s.Id == sectionId);
        if (sectionData == null)
        {
            progressData.gameSections.Add(new GameSectionData(sectionId, new List<int>() { levelId }));
            return true;
        }
        return sectionData.SetLastCompletedLevelId(levelId);
    }

    /// <summary>
    /// 获取小关当前已完成的数量
    /// </summary>
    /// <param name="gameType">Image Sudoku</param>
    /// <param name="sectionId">1</param>
    /// <returns></returns>
    public int GetSectionCompletedCount(GameType gameType, int sectionId)
    {
        var sectionsData = GetSectionsData(gameType);
        if (sectionsData == null)
        {
            return 0;
        }
        var data = sectionsData.GetSectionData(sectionId);

        return data == null ? 0 : data.GetCompletedLevelCount();
    }

    /// <summary>
    /// 所有完成的数量
    /// </summary>
    /// <returns></returns>
    public int GetAllCompletedLevels()
    {
        // Types with a null or empty section list are skipped before the inner loop runs.
        int num = 0;
        List<GameSectionsData>.Enumerator enumerator = mLevelProgress.GetEnumerator();
        while (enumerator.MoveNext())
        {
            GameSectionsData current = enumerator.Current;
            if (current.gameSections == null || current.gameSections.Count <= 0)
            {
                continue;
            }
            List<GameSectionData>.Enumerator sectionEnumerator = current.gameSections.GetEnumerator();
            while (sectionEnumerator.MoveNext())
            {
                GameSectionData sectionData = sectionEnumerator.Current;
                if (GameConfig.IsValidSectionId(current.eGameType, sectionData.Id))
                {
                    num += sectionData.GetCompletedLevelCount();
                }
            }
        }
        return num;
    }

    /// <summary>
    /// 根据玩法获取该玩法等级数
    /// </summary>
    /// <param name="gameType"></param>
    /// <returns></returns>
    public int GetAllCompletedLevelsCount(GameType gameType)
    {
        // Uses FindAll, not Find, so duplicate entries for one game type are all counted. A
        // section counts only when GameConfig.GetSection returns a config for it.
        var gameTypeSections = mLevelProgress.FindAll(s => s.eGameType == gameType);
        int levelCount = 0;
        foreach (var item in gameTypeSections)
        {
            foreach (var child in item.gameSections)
            {
                if (GameConfig.GetSection(gameType, child.Id) !=null)
                {
                    levelCount += child.GetCompletedLevelCount();
                }
            }
        }
        return levelCount;
    }

    /// <summary>
    /// 获取预览的数量
    /// </summary>
    /// <param name="gameType"></param>
    /// <returns></returns>
    public int GetAllPreviewCompletedLevelsCount(GameType gameType)
    {
        var gameTypeSections = mLevelProgress.FindAll(s => s.eGameType == gameType);
        int levelCount = 0;
        foreach (var item in gameTypeSections)
        {
            foreach (var child in item.gameSections)
            {
                if (GameConfig.GetSection(gameType, child.Id) != null)
                {
                    levelCount += child.GetPreviewLevelsCount();
                }
            }
        }
        return levelCount;
    }


    /// <summary>
    /// Removes only the first entry for the type. It returns false and logs an error when there is
    /// none.
    /// </summary>
    public bool Clear(GameType gameType)
    {
        var progressData = GetSectionsData(gameType);
        if (progressData != null)
        {
            return mLevelProgress.Remove(progressData);
        }
        LogUtil.LogError("find temp section failured " + gameType);
        return false;
    }

    /// <summary>
    /// Swaps by relabelling the entries instead of moving them. If only g1 has progress, that
    /// progress ends up under g2 and g1 has none.
    /// </summary>
    public void SwapProgress(GameType g1, GameType g2)
    {
        GameSectionsData d1 = mLevelProgress.Find(s => s.eGameType == g1);
        GameSectionsData d2 = mLevelProgress.Find(s => s.eGameType == g2);
        if (d1 != null)
        {
            d1.eGameType = g2;
        }
        if (d2 != null)
        {
            d2.eGameType = g1;
        }
    }
}

public class GameUnlockData
{
    [JsonIgnore]
    public Action<enUnlockGameType, string> OnUnLockGames;

    /// <summary>
    /// lock:pixel fair smile paint
    /// </summary>
    [JsonProperty("unlocks")]
    List<string> unlockGames = new List<string>() { };
    /// <summary>
    /// An empty key keeps unlocks in memory only; WriteUnlockData and ReadUnlockData then do
    /// nothing.
    /// </summary>
    string pref_key = string.Empty;
    private bool IsGame = true;


    public GameUnlockData(string pref_key = "", bool isGame = true)
    {
        this.pref_key = pref_key;
        IsGame = isGame;
    }

    /// <summary>
    /// Returns true only when the name was not yet present. For game lists (IsGame), TaskDataUnlock
    /// is also told about the game, converted through ToGameType.
    /// </summary>
    bool Add(string game, enUnlockGameType _enUnlockGameType, bool needCallback = false)
    {
        if (!unlockGames.Contains(game))
        {
            unlockGames.Add(game);
            if (IsGame)
            {
                TaskDataUnlock.unlockGame(game.ToGameType());
            }

            if (needCallback && OnUnLockGames != null)
            {
                OnUnLockGames(_enUnlockGameType, game);
            }

            return true;
        }
        return false;
    }

    public bool IsUnlock(string game)
    {
        return unlockGames.Contains(game);
    }

    /// <summary>
    /// Persists only when a name was actually added, so repeat unlocks cause no write.
    /// </summary>
    public bool DoUnlockGame(string game, enUnlockGameType _enUnlockGameType, bool needCallback = true)
    {
        if (!IsUnlock(game))
        {
            bool result = Add(game, _enUnlockGameType, needCallback);

            if (result)
            {
                WriteUnlockData();
            }
            return result;
        }
        return false;
    }

    /// <summary>
    /// Always requests callbacks and always writes once at the end, even when every name was
    /// already unlocked.
    /// </summary>
    public void DoUnlockGames(List<string> needUnlockGames, enUnlockGameType _enUnlockGameType)
    {
        foreach (var each in needUnlockGames)
        {
            if (!IsUnlock(each))
            {
                Add(each, _enUnlockGameType, true);
            }
        }
        WriteUnlockData();
    }

    public bool RemoveUnlockGame(string name)
    {
        if (IsUnlock(name))
        {
            bool remove = unlockGames.Remove(name);
            WriteUnlockData();
            return remove;
        }
        return false;
    }
    public void WriteUnlockData()
    {
        if (pref_key != string.Empty)
        {
            HPrefs.SetValue(pref_key, unlockGames);
        }
    }
    /// <summary>
    /// Appends what is stored to the names already in memory without clearing them first.
    /// </summary>
    public void ReadUnlockData()
    {
        if (pref_key != string.Empty)
        {
            var data = HPrefs.GetValue<List<string>>(pref_key);
            if (data != null && data.Count > 0)
            {
                unlockGames.AddRange(data);
            }
        }
    }
}




public class GameEnterLevelRecordData
{
    const string PREFS_KEY = "GameEnterLevelData";


    public class EnterLevelRecord
    {
        public int sectionId;
        public int levelCount;
    }

    /// <summary>
    /// Maps each game type to one record per section. The record holds the highest level id passed
    /// to AddEnterLevel for that section.
    /// </summary>
    private Dictionary<GameType, List<EnterLevelRecord>> enterLevels;

    public GameEnterLevelRecordData()
    {
        // On first run nothing is stored, so an empty map is created and saved at once.
        enterLevels = HPrefs.GetValue<Dictionary<GameType, List<EnterLevelRecord>>>(PREFS_KEY);
        if (enterLevels == null)
        {
            enterLevels = new Dictionary<GameType, List<EnterLevelRecord>>();
            Save();
        }
    }

    private void Save()
    {
        HPrefs.SetValue(PREFS_KEY, JsonHelper.SerializeObject(enterLevels));
    }


    /// <summary> 添加 </summary>
    /// <returns>是否需要重新配置本地关卡网络关卡</returns>
    public bool AddEnterLevel(GameType gameType, int sectionId, int levelId)
    {
        if (enterLevels == null)
        {
            enterLevels = new Dictionary<GameType, List<EnterLevelRecord>>();
        }
        var sections = enterLevels.TryGetInstance(gameType);
        if (sections == null)
        {
            sections = new List<EnterLevelRecord>();
            enterLevels.TryAdd(gameType, sections);
        }
        var section = sections.Find(s => s.sectionId == sectionId);
        if (section == null)
        {
            sections.Add(new EnterLevelRecord() { sectionId = sectionId, levelCount = levelId });
            Save();
            return true;
        }
        else
        {
            if (section.levelCount < levelId)
            {
                section.levelCount = levelId;
                Save();
                return true;
            }
        }
        return false;

    }

    /// <summary> 检查是否第一次进入 </summary>
    public bool IsFirstEnterLevel(GameType gameType, int sectionId, int levelId)
    {
        var sections = enterLevels.TryGetInstance(gameType);
        // Matches when the section's stored level is at or below levelId. With a stored 5, level 5
        // or 6 gives true and level 4 gives false.
        var section = sections.Find(s => s.sectionId == sectionId && s.levelCount <= levelId);
        return section != null;
    }

    /// <summary>
    /// 交换第一次进入记录
    /// </summary>
    /// <param name="g1"></param>
    /// <param name="g2"></param>
    public void SwapEnterLevelLog(GameType g1, GameType g2)
    {
        var e1 = enterLevels.TryGet(g1);
        var e2 = enterLevels.TryGet(g2);

        if (e1 != null)
        {
            if (e2 == null)
            {
                e2 = new List<EnterLevelRecord>();
            }

            enterLevels[g1] = e2;
        }
        if (e2 != null)
        {
            if (e1 == null)
            {
                e1 = new List<EnterLevelRecord>();
            }
            enterLevels[g2] = e1;
        }
        Save();
    }

    /// <summary>
    /// True whenever TryGet yields a list for the type, even an empty one, such as one left by a
    /// swap.
    /// </summary>
    public bool HasEnterGame(GameType gameType)
    {
        List<EnterLevelRecord> value = enterLevels.TryGet(gameType);
        return null != value;
    }
}
