/*
 * A lazily created singleton holds the save data. Its constructor loads each part from HPrefs and
 * wires the change and level-up handlers, and the static members read or write through Instance.
 * Level progress is written back on each completion and player data on each change, through its
 * OnValueChanged handler. Last-played points, newbie flags, user flags and the daily video count
 * have no cached copy and go straight to HPrefs. Today's online time adds seconds saved by earlier
 * runs of the day to the current run's real-time clock.
 */
using System;
using System.Collections.Generic;
using Pelvavik;
using UnityEngine;

/// <summary>
/// The player's saved state: level progress, unlocks, enter records, player and activity data,
/// resume points, newbie flags and the daily video count. Everything lives in HPrefs and is read
/// once, on first use.
/// </summary>
public class GameData
{
    const string KEY_LEVEL_DATA = "PUZZLEBOX_LEVEL_DATA";
    const string KEY_PLAYER_DATA = "PUZZLEBOX_PLAYER_DATA";
    const string KEY_ACTIVE_DATA = "PUZZLEBOX_PLAYER_ACTIVEDATA";
    const string KEY_UNLOCK_GAMES = "PUZZLEBOX_UNLOCK_GAMES";
    const string KEY_TEMP_UNLOCK_GAMES = "PUZZLEBOX_TEMP_UNLOCK_GAMES";
    const string KEY_TEMP_UNLOCK_SECTIONS = "PUZZLEBOX_TEMP_UNLOCK_SECTIONS";
    const string KEY_LAST_GAME = "PUZZLEBOX_LAST_GAME";
    const string KEY_LAST_REAL_GAME = "PUZZLEBOX_LAST_REAL_GAME";
    const string KEY_LAST_SECTION = "PUZZLEBOX_LAST_SECTION_";
    const string KEY_LAST_LEVEL = "PUZZLEBOX_LAST_LEVEL_";
    const string KEY_NEWGAME_SHOWN = "PUZZLEBOX_NEWGAME_SHOWN";
    const string KEY_RECHARGE_USER = "PUZZLEBOX_RECHARGE_USER";
    const string KEY_COINTIP_USER = "PUZZLEBOX_COINTIP_USER";
    const string KEY_VIDEO_DAY = "PUZZLEBOX_VIDEO_DAY";
    const string KEY_VIDEO_COUNT = "PUZZLEBOX_VIDEO_COUNT";
    const string KEY_ONLINE_DAY = "PUZZLEBOX_ONLINE_DAY";
    const string KEY_ONLINE_TIME = "PUZZLEBOX_ONLINE_TIME";

    /// <summary>
    /// Set by the first Instance read, which runs the constructor and with it every HPrefs load.
    /// </summary>
    static GameData instance;
    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    public GameLevelData mGameLevelData;
    public GameEnterLevelRecordData mGameEnterLevelData;
    GameUnlockData mGameUnlockData;
    GameUnlockData mTempGameUnlockData;
    GameUnlockData mTempSectionUnlockData;
    PlayerData mPlayerData;
    PlayerActiveData mPlayerActiveData;

    // 今日在线时间: seconds saved for the day, plus the time since mOnlineStart
    DateTime mOnlineDay;
    int mOnlineSaved;
    float mOnlineStart;

    GameData()
    {
        // A missing key gives the type's default, null, so an empty progress object is used; it is
        // first written when a level is completed.
        mGameLevelData = HPrefs.GetValue<GameLevelData>(KEY_LEVEL_DATA) ?? new GameLevelData();
        // Enter records are not read from HPrefs, so each run starts with an empty record.
        mGameEnterLevelData = new GameEnterLevelRecordData();

        // ReadUnlockData follows each construction so every set holds its saved names before any
        // IsUnlock check.
        mGameUnlockData = new GameUnlockData(KEY_UNLOCK_GAMES, true);
        mGameUnlockData.ReadUnlockData();
        mTempGameUnlockData = new GameUnlockData(KEY_TEMP_UNLOCK_GAMES, false);
        mTempGameUnlockData.ReadUnlockData();
        // A game bought (by level or with coins) ends its trial.
        mGameUnlockData.OnUnLockGames += (type, game) => mTempGameUnlockData.RemoveUnlockGame(game);
        mTempSectionUnlockData = new GameUnlockData(KEY_TEMP_UNLOCK_SECTIONS, false);
        mTempSectionUnlockData.ReadUnlockData();

        // On a first run the key is absent: the player is built from defaults and saved at once,
        // so later runs find it.
        mPlayerData = HPrefs.GetValue<PlayerData>(KEY_PLAYER_DATA);
        if (mPlayerData == null)
        {
            mPlayerData = new PlayerData();
            mPlayerData.SetDefaultValue(1, 0, 0);
            HPrefs.SetValue(KEY_PLAYER_DATA, mPlayerData);
        }
        // PlayerData invokes OnValueChanged without a null check, so it is set before any Add call.
        mPlayerData.OnValueChanged += p => HPrefs.SetValue(KEY_PLAYER_DATA, p);
        mPlayerData.OnLevelUp += OnPlayerLevelUp;
        // This listener is never removed here; it lives as long as the singleton.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_PlayerExp_ChangeLog, OnPlayerExpChangeLog);

        mPlayerActiveData = HPrefs.GetValue<PlayerActiveData>(KEY_ACTIVE_DATA) ?? new PlayerActiveData();
        mPlayerActiveData.UpdateLastOnlineTime();

        // The saved day defaults to today, so a first run reads the seconds key, which defaults to
        // 0. A saved day other than today drops the stored seconds: a total from yesterday gives
        // mOnlineSaved 0.
        mOnlineDay = HPrefs.GetValue(KEY_ONLINE_DAY, DateTime.Today);
        mOnlineSaved = mOnlineDay == DateTime.Today ? HPrefs.GetValue(KEY_ONLINE_TIME, 0) : 0;
        mOnlineDay = DateTime.Today;
        // Starts this run's counting point on the unscaled real-time clock.
        mOnlineStart = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The level-up coins are credited at once; the results screen counts on them being in Coin.
    /// Games that the new level unlocks are unlocked and wait in UIQueueTempData for their "new game" screen.
    /// </summary>
    void OnPlayerLevelUp(int fromLevel, int toLevel)
    {
        var serverData = MonoSingleton<ServerConfig>.GetInstance().ServerData;
        // Only the new level's coin value is looked up: a jump from level 3 to 5 credits
        // GetLevelUpCoin(5) once.
        int coin = serverData.userLevel.GetLevelUpCoin(toLevel);
        if (coin > 0)
        {
            mPlayerData.AddCoin(coin, enCoinChangeType.levelup);
        }
        foreach (var game in GameConfig.GetGames())
        {
            int level = serverData.gameUnclock.GetUnlockGameLevel(game.GameType);
            // A game whose unlock level is above fromLevel and at most toLevel qualifies: from 3
            // to 5, unlock levels 4 and 5 pass and 3 does not. It is queued only when DoUnlockGame
            // returns true.
            if (level > fromLevel && level <= toLevel && mGameUnlockData.DoUnlockGame(game.GameType, enUnlockGameType.buy))
            {
                UIQueueTempData.UnlockGameQueue.Enqueue(game.GameType);
            }
        }
    }

    void OnPlayerExpChangeLog(HUIEvent hUIEvent)
    {
        var p = hUIEvent.m_eventParams;
        // The raw event parameters become a queued record for a later screen: long_param1 and
        // long_param2 are the exp before and after, int_param1 the level, int_param2 the old coin
        // count.
        UIQueueTempData.PlayerExpQueue.Enqueue(new PlayerExpValueChangee()
        {
            BeforeValue = p.long_param1,
            AfterValue = p.long_param2,
            CurrentLevel = p.int_param1,
            OldCoin = p.int_param2
        });
    }

    #region 数据
    public static PlayerData GetPlayerData()
    {
        return Instance.mPlayerData;
    }

    public static GameUnlockData GetGameUnLockData()
    {
        return Instance.mGameUnlockData;
    }

    public static GameUnlockData GetTempGameUnlockData()
    {
        return Instance.mTempGameUnlockData;
    }

    public static GameUnlockData GetTempSectionUnlockData()
    {
        return Instance.mTempSectionUnlockData;
    }
    #endregion

    #region 关卡进度
    public static bool SetLevelCompleted(GameType gameType, int sectionId, int levelIndex)
    {
        // Progress is saved and the levels history updated after every call, whatever
        // SetLevelCompleted returns.
        bool result = Instance.mGameLevelData.SetLevelCompleted(gameType, sectionId, levelIndex);
        HPrefs.SetValue(KEY_LEVEL_DATA, Instance.mGameLevelData);
        Instance.mPlayerActiveData.UpdateLevelsHistory();
        return result;
    }

    public static int GetCompletedSectionCount(GameType gameType, int sectionId)
    {
        return Instance.mGameLevelData.GetSectionCompletedCount(gameType, sectionId);
    }

    public static int GetAllCompletedLevelsCount(GameType gameType)
    {
        return Instance.mGameLevelData.GetAllCompletedLevelsCount(gameType);
    }

    public static int GetAllCompletedLevels()
    {
        return Instance.mGameLevelData.GetAllCompletedLevels();
    }
    #endregion

    #region 上次玩的位置
    public static void SetLastPlayGame(GameType gameType)
    {
        // Stored as the enum's name, so a reader has to parse the string back into GameType.
        HPrefs.SetValue(KEY_LAST_GAME, gameType.ToString());
    }

    public static void SetLastRealPlayGame(GameType gameType)
    {
        HPrefs.SetValue(KEY_LAST_REAL_GAME, gameType.ToString());
    }

    public static void SetLastPlaySection(GameType gameType, int sectionId)
    {
        // The key is the prefix plus the enum name, for example PUZZLEBOX_LAST_SECTION_FLOW, so
        // each mode has its own entry.
        HPrefs.SetValue(KEY_LAST_SECTION + gameType, sectionId);
    }

    /// <summary>
    /// -1 when the mode was never played.
    /// </summary>
    public static int GetLastPlaySection(GameType gameType)
    {
        return HPrefs.GetValue(KEY_LAST_SECTION + gameType, -1);
    }

    public static void SetLastPlayLevel(GameType gameType, int levelIndex)
    {
        HPrefs.SetValue(KEY_LAST_LEVEL + gameType, levelIndex);
    }

    public static void ResetLastPlayLevel(GameType gameType)
    {
        // Writes -1 rather than deleting the key, the same sentinel GetLastPlaySection returns for
        // a mode never played.
        HPrefs.SetValue(KEY_LAST_LEVEL + gameType, -1);
    }
    #endregion

    #region 新手
    /// <summary>
    /// True for a mode started through its newbie level until more than its first level is done.
    /// </summary>
    public static bool IsForceNewbieGuide(GameType gameType)
    {
        var shown = HPrefs.GetValue<List<string>>(KEY_NEWGAME_SHOWN);
        // A null list (key absent) means no mode was started through its newbie level. With 0 or 1
        // completed levels the guide stays forced; at 2 it stops.
        return shown != null && shown.Contains(gameType.ToString()) && GetAllCompletedLevelsCount(gameType) <= 1;
    }

    public static void SetNewGameShown(GameType gameType)
    {
        var shown = HPrefs.GetValue<List<string>>(KEY_NEWGAME_SHOWN) ?? new List<string>();
        // Only a new name is written, so repeated calls neither duplicate entries nor rewrite the
        // key.
        if (!shown.Contains(gameType.ToString()))
        {
            shown.Add(gameType.ToString());
            HPrefs.SetValue(KEY_NEWGAME_SHOWN, shown);
        }
    }
    #endregion

    #region 用户
    public static bool IsRechargeUser
    {
        // Both user flags read false while their key is absent; a set writes the key at once.
        get { return HPrefs.GetValue(KEY_RECHARGE_USER, false); }
        set { HPrefs.SetValue(KEY_RECHARGE_USER, value); }
    }

    /// <summary>
    /// A player who was told he lacks coins.
    /// </summary>
    public static bool IsCoinTipUser
    {
        get { return HPrefs.GetValue(KEY_COINTIP_USER, false); }
        set { HPrefs.SetValue(KEY_COINTIP_USER, value); }
    }

    /// <summary>
    /// Seconds online today, over every run of the day; saved on each read.
    /// </summary>
    public static int TodayOnlineTime
    {
        get
        {
            var data = Instance;
            float now = Time.realtimeSinceStartup;
            // When the date changes during a run, counting restarts from now and the seconds
            // before midnight are not carried over.
            if (data.mOnlineDay != DateTime.Today)
            {
                data.mOnlineDay = DateTime.Today;
                data.mOnlineSaved = 0;
                data.mOnlineStart = now;
            }
            // With 1200 seconds saved earlier today, this run's counting point at 30 and now at
            // 330, the result is 1200 + 300 = 1500. mOnlineSaved is left unchanged, so the next
            // read counts from the same base without adding anything twice, and a later run takes
            // the saved total as its base.
            int time = data.mOnlineSaved + (int)(now - data.mOnlineStart);
            HPrefs.SetValue(KEY_ONLINE_DAY, data.mOnlineDay);
            HPrefs.SetValue(KEY_ONLINE_TIME, time);
            return time;
        }
    }

    /// <summary>
    /// Seconds the game has run since it started.
    /// </summary>
    public static int GamePlayTime
    {
        // The cast drops the fraction: 59.9 seconds reads as 59.
        get { return (int)Time.realtimeSinceStartup; }
    }
    #endregion

    #region 广告
    public static bool HasBoughtNoAd()
    {
        return AdsManager.isAdsRemoved();
    }

    public static void SetNoAdHasBought()
    {
        AdsManager.setAdsRemoved();
    }

    /// <summary>
    /// Rewarded videos left today: the server's videoTimes less those watched today.
    /// </summary>
    public static int GetVideoADCountForToday()
    {
        // With videoTimes 5 and 6 watched, Max turns -1 into 0, so a lowered server value never
        // gives a negative count.
        return Math.Max(0, MonoSingleton<ServerConfig>.GetInstance().ServerData.adsettings.videoTimes - GetVideoWatchedToday());
    }

    public static int DecreaseVideoADCount()
    {
        // The count is read through the day check first, so the first video of a new day stores 1,
        // not yesterday's count plus one.
        int watched = GetVideoWatchedToday() + 1;
        // The day and the count are written together; the count means nothing without its day.
        HPrefs.SetValue(KEY_VIDEO_DAY, DateTime.Today);
        HPrefs.SetValue(KEY_VIDEO_COUNT, watched);
        return GetVideoADCountForToday();
    }

    static int GetVideoWatchedToday()
    {
        // The MinValue default makes a missing day key count as another day, so nothing has been
        // watched.
        if (HPrefs.GetValue(KEY_VIDEO_DAY, DateTime.MinValue) != DateTime.Today)
        {
            return 0;
        }
        return HPrefs.GetValue(KEY_VIDEO_COUNT, 0);
    }
    #endregion
}
