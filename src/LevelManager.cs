/*
 * Holds the static state of the level being played and moves play between levels and sections.
 * playGame sets the game type, section and level, saves them as last played, logs analytics, has
 * that type's level manager load the level and pushes the game screen. levelComplete records
 * progress, updates tasks and ads, saves where to resume and broadcasts the completion event, and
 * playNextLevel advances and calls playGame again. Level managers and section lists are created on
 * first use and cached per game type, and the lookups read the static gameType.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using Pelvavik;


public class LevelManager
{
    /// <summary>
    /// playGame writes these fields, so the section and level queries below give meaningful results
    /// only after it has run.
    /// </summary>
    public static GameType gameType = GameType.UNKNOW;
    public static int currentSection = 0;
    public static int currentLevel = 0;
	public static string gameName;
	public static int currentlevelCompleteCount = 0;

	/// <summary>
	/// Realtime seconds when playGame ran; levelComplete subtracts it, so a start at 120.0 and a
	/// completion at 185.5 logs 65.5 seconds.
	/// </summary>
	public static float gameStartTime = 0;

    /// <summary>
    /// Both caches are filled on the first request for a game type and kept for the rest of the
    /// run.
    /// </summary>
    private static Dictionary<GameType, ILevelManager> managerCache = new Dictionary<GameType,ILevelManager>();
    private static Dictionary<GameType, List<ResponseSection>> sectionCache = new Dictionary<GameType,List<ResponseSection>>();

    public static ILevelManager getManager()
    {
        ILevelManager manager;

        if (!managerCache.TryGetValue(gameType, out manager))
        {
            manager = CreateLevelManager(gameType);
            managerCache.Add(gameType, manager);
        }

        return manager;
    }

    /// <summary>
    /// Any type not listed, including the default UNKNOW, throws; some managers also take the game
    /// type in their constructor.
    /// </summary>
    private static ILevelManager CreateLevelManager(GameType gameType)
    {
        if (gameType == GameType.FLOW)
        {
            return new FlowLevelManager();
        }
        else if (gameType == GameType.TANGRAM)
        {
            return new TangramLevelManager();
        }
        else if (gameType == GameType.ESCAPE)
        {
            return new UmLevelManager();
        }
        else if (gameType == GameType.PLUMBER)
        {
            return new PlumberLevelManager();
        }
        else if (gameType == GameType.UNROLLBALL)
        {
            return new UnrollBallLevelManager(gameType);
        }
        else if (gameType == GameType.BLOCKS)
        {
            return new BlocksLevelManager();
        }
        else if (gameType == GameType.FILL)
        {
            return new FillLevelManager();
        }
        else if (gameType == GameType.SUDOKU)
        {
            return new SudokuLevelManager();
        }
        else if (gameType == GameType.ONESTROKE)
        {
            return new OneStrokeLevelManager();
        }
        else if (gameType == GameType.NUMBERLINK)
        {
            return new NumberLinkLevelManager(gameType);
        }
        else if (gameType == GameType.DOTLINE)
        {
            return new DotLineLevelManager(gameType);
        }
        else if (gameType == GameType.KAMI)
        {
            return new KamiLevelManager(gameType);
        }
        else if (gameType == GameType.BLENDOKU)
        {
            return new BlendokuLevelManager();
        }
        else
        {
            throw new System.Exception("该游戏不存在!");
        }
    }


    /// <summary>
    /// Records only a level at or past the current completed count, so replays change nothing. For
    /// example, with 5 levels completed, finishing index 5 calls SetLevelCompleted, while finishing
    /// index 2 returns false.
    /// </summary>
    private static bool setProgress(int sectionID, int levelIndex)
    {
        if (levelIndex >= LevelManager.getProgress(sectionID))
        {
            return GameData.SetLevelCompleted(gameType, sectionID, levelIndex);
        }
        return false;
    }

    public static int getProgress(int sectionID)
    {
        return GameData.GetCompletedSectionCount(gameType, sectionID);
    }

    public static ResponseSection getCurrentSection()
    {
        List<ResponseSection> list = getSectionList();
        // Returns null when no section in the list has currentSection as its Id.
        return list.Find((ResponseSection s) => { return s.Id == LevelManager.currentSection; });
    }
    public static List<ResponseSection> getSectionList()
    {
        if (!sectionCache.ContainsKey(gameType))
        {
            sectionCache.Add(gameType, GameConfig.GetSections(gameType));
        }
        return sectionCache[gameType];
    }

    public static bool isNewLevel()
    {
        // True when the index equals the number already completed; for example index 5 with 5
        // levels done.
        return currentLevel == getProgress(currentSection);
    }

    public static bool isLastLevelInSection()
    {
        // With a 20-level section, index 19 is last; the >= also treats any index past the end as
        // last.
        return currentLevel >= getCurrentSection().Count - 1;
    }

    public static bool isEndLevelInGame()
    {
        return GameConfig.IsLastSection(gameType, currentSection) && isLastLevelInSection();
    }

    public static bool isGuideLevel()
    {
        // The NumberLink and DotLine checks are consulted whatever the current gameType is.
        return GameConfig.GetGameInfo(gameType).IsGuideLevel(getCurrentSection(), LevelManager.currentLevel)
        || NumberLinkLevelManager.IsGuideLevel()
        || DotLineLevelManager.IsGuideLevel();
    }
    public static bool IsFirstSection()
    {
        return GameConfig.GetGameInfo(gameType).IsFirstSection(getCurrentSection());
    }
    public static int IndexOfSection()
    {
        return GameConfig.GetGameInfo(gameType).IndexOfSection(getCurrentSection());
    }

    public static void levelComplete()
    {
        bool isNewLevelComplete = false;
        bool isTempUnlock = false;
        // Measured before the try block, so the analytics time is logged even if recording
        // progress fails.
        var useTime = Time.realtimeSinceStartup - gameStartTime;
        // Failures in progress, tasks or ads are only reported. If setProgress throws,
        // isNewLevelComplete stays false, yet the finally block still saves the resume point,
        // broadcasts and logs.
        try
        {
            LogUtil.Log("levelComplete useTime:" + useTime);
            isNewLevelComplete = setProgress(currentSection, currentLevel);
            isTempUnlock = GameData.GetTempGameUnlockData().IsUnlock(gameType.ToString());
            // Tasks are updated only on a first completion, not on replays.
            if (isNewLevelComplete)
            {
                TaskDataLevelComplete.update();
                TaskDataDailyLevelComplete.update();
            }
            AdsManager.Instance.loadInterstitial();
            AdsManager.Instance.showBanner();
        }
        catch (Exception ex)
        {
            ReportError.Report("LevelManager.levelComplete:" + ex);
        }
        finally
        {
            currentlevelCompleteCount++;
            // After a section's last level the saved resume level is reset; otherwise it points at
            // the next index, e.g. 7 after finishing 6.
            if (isLastLevelInSection())
            {
                GameData.ResetLastPlayLevel(gameType);
            }
            else
            {
                GameData.SetLastPlayLevel(gameType, currentLevel + 1);
            }
            // Listeners get the section and the zero-based level index, plus whether this was a
            // first completion.
            Pelvavik.Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Completed, new stUIEventParams()
            {
                gameType = gameType,
                bool_param1 = isNewLevelComplete,
                int_param1 = currentSection,
                int_param2 = currentLevel
            });

            if (GameData.IsForceNewbieGuide(gameType))
            {
                PbAnalytics.LogAppEvent(enFirebase.gamelplay_GuideComplete, "from", gameType.ToString());
            }
        
            PbAnalytics.LogAppEvent(enFirebase.gameplay_LevelComplete, new Dictionary<string, object>()
            {
                {"level",string.Format("{0}",currentLevel+1)},
                {"section",getCurrentSection().GetEnName()},
                {"from",gameType.ToString()},
                {"newlevel",isNewLevelComplete.ToString()},
                {"state",isTempUnlock ? "preview" : "unlocked" },
                {"time",useTime.ToString()},
            });
            if (IsFirstSection())
            {
                Umeng.GA.FinishLevel(gameType.ToString() + "-" + getCurrentSection().GetEnName() + "-" + (currentLevel + 1));
            }
        }
    }

    /// <summary>
    /// At the end of the last section it loads Home and returns without calling the callback. At
    /// the last level of another section it moves to level 0 of the next section; otherwise it
    /// moves to currentLevel + 1.
    /// </summary>
    public static void playNextLevel(Action callback = null)
    {
        if (isLastLevelInSection())
        {
            if (isEndLevelInGame())
            {
                SceneManager.LoadScene("Home");
                return;
            }
            else
            {
                currentLevel = 0;
                currentSection = GameConfig.GetNextSectionId(gameType, currentSection);
            }
        }
        else
        {
            currentLevel++;
        }

        GameData.SetLastPlayGame(gameType);
        playGame(gameType, currentSection, currentLevel);
        if (callback != null)
        {
            callback();
        }
    }

    public static void playGame(GameType _gameType, int _sectionId, int _levelIndex)
    {
        // The static state must be set before getCurrentSection runs below, since that lookup
        // reads gameType and currentSection.
        gameStartTime = Time.realtimeSinceStartup;
        gameType = _gameType;
        gameName = GameConfig.GetLocalDisplayName(gameType);
        currentSection = _sectionId;
        currentLevel = _levelIndex;
        GameData.SetLastPlayGame(gameType);
        GameData.SetLastRealPlayGame(gameType);
        GameData.SetLastPlaySection(gameType, currentSection);
        GameData.SetLastPlayLevel(gameType, currentLevel);
        // Receives the 1-based level number; the result tells analytics whether this level is
        // entered for the first time.
        bool isNewLevel = GameData.Instance.mGameEnterLevelData.AddEnterLevel(_gameType, _sectionId, _levelIndex+1);
        PbAnalytics.LogAppEvent(enFirebase.gameplay_EnterLevel, new Dictionary<string, object>()
        {
            {"level",string.Format("{0}",currentLevel+1)},
            {"section",getCurrentSection().GetEnName()},
            {"newlevel",isNewLevel.ToString()},
            {"from",gameType.ToString()},
        {"state",(GameData.GetTempGameUnlockData().IsUnlock(_gameType.ToString())? "preview" : "unlocked" )},

        });
        getManager().playGame(currentSection, currentLevel);

        // Closes every open screen except the scene loading view, then pushes the game screen with
        // the 1-based level number.
        Singleton<ContextManager>.Instance.PopAll(new List<UIType> {
        UIType.SceneLoadingView
        });
        Singleton<ContextManager>.Instance.Push(new GameContext(getCurrentSection().Name, currentLevel + 1));

        if (IsFirstSection())
        {
            Umeng.GA.StartLevel(gameType.ToString() + "-" + getCurrentSection().GetEnName() + "-" + (currentLevel + 1));
        }
    }

    /// <summary>
    /// Starts level 0 of the type's first section, then marks the new game as shown.
    /// </summary>
    public static void playNewbieLevel(GameType gameType)
    {
        playGame(gameType, GameConfig.GetFirstSection(gameType).Id, 0);
        GameData.SetNewGameShown(gameType);
    }
}
