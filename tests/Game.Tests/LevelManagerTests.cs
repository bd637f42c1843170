/*
 * Exercises LevelManager's completion and next-level rules against the booted game's Tangram
 * catalogue. Each test runs inside a PlayerDataTests.Saved scope, which puts back the player's
 * save, the results queues and the current level afterwards. The completion test listens for the
 * completed event to learn whether a completion counted as new, and checks both GameData's
 * progress in memory and the copy in prefs. The next-level test plays a level, then calls
 * playNextLevel and waits frames for the scene loads before checking where play landed.
 */
using System;
using Pelvavik;
using UnityEngine.SceneManagement;
using Xunit;

// LevelManager's rules on the booted game's catalogue (Tangram: sections 1, 2 and 3 of 3 levels).
public class LevelManagerTests
{
    [Fact]
    public void CompletingALevelSavesOnlyNewProgressAndMovesTheResumePoint()
    {
        using var saved = new PlayerDataTests.Saved();
        // A fresh progress object, so the first completion of section 1 level 0 is new whatever
        // earlier tests stored.
        GameData.Instance.mGameLevelData = new GameLevelData();
        bool? newLevel = null;
        // bool_param1 of the completed event carries whether the completion was new progress; the
        // listener is removed in finally.
        Action<HUIEvent> completed = e => newLevel = e.m_eventParams.bool_param1;
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Completed, completed);
        try
        {
            (LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel) = (GameType.TANGRAM, 1, 0);
            LevelManager.levelComplete();
            Assert.True(newLevel);
            Assert.Equal(1, GameData.GetCompletedSectionCount(GameType.TANGRAM, 1));
            // Prefs already hold the same count, so a completion is saved at once.
            Assert.Equal(1, HPrefs.GetValue<GameLevelData>("PUZZLEBOX_LEVEL_DATA").GetSectionCompletedCount(GameType.TANGRAM, 1));
            // The next level is where the mode resumes.
            Assert.Equal(1, HPrefs.GetValue<int>("PUZZLEBOX_LAST_LEVEL_TANGRAM"));

            // Completing the same level again is not new, and the count stays at 1.
            LevelManager.levelComplete();
            Assert.False(newLevel);
            Assert.Equal(1, GameData.GetCompletedSectionCount(GameType.TANGRAM, 1));

            // After a section's last level there is no level to resume in it.
            LevelManager.currentLevel = 2;
            // Level 2 is the section's last, and the count goes straight to 3 even though level 1
            // was never completed.
            LevelManager.levelComplete();
            Assert.True(newLevel);
            Assert.Equal(3, GameData.GetCompletedSectionCount(GameType.TANGRAM, 1));
            Assert.Equal(-1, HPrefs.GetValue<int>("PUZZLEBOX_LAST_LEVEL_TANGRAM"));
            Assert.Equal(0, GameData.GetCompletedSectionCount(GameType.TANGRAM, 2));
        }
        finally
        {
            HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Completed, completed);
        }
    }

    [Fact]
    public void PlayNextLevelGoesOnInTheSectionThenToTheNextSectionAndHomeAfterTheLastLevel()
    {
        using var saved = new PlayerDataTests.Saved();
        LevelManager.playGame(GameType.TANGRAM, 1, 1);
        Host.Frames(30);
        // From level 1 of section 1, the next level is level 2 of the same section, and its data
        // is the one loaded.
        LevelManager.playNextLevel();
        Host.Frames(30);
        Assert.Equal((1, 2), (LevelManager.currentSection, LevelManager.currentLevel));
        Assert.Same(TangramLevelManager.getLevel(1, 2), TangramLevelManager.GetLevelData());

        bool called = false;
        // From a section's last level, play goes on to level 0 of section 2; the callback runs and
        // section 2 is recorded as last played.
        LevelManager.playNextLevel(() => called = true);
        Host.Frames(30);
        Assert.True(called);
        Assert.Equal((2, 0), (LevelManager.currentSection, LevelManager.currentLevel));
        Assert.Same(TangramLevelManager.getLevel(2, 0), TangramLevelManager.GetLevelData());
        Assert.Equal(2, GameData.GetLastPlaySection(GameType.TANGRAM));
        Assert.Equal(TangramLevelManager.SCENE_NAME, SceneManager.GetActiveScene().name);
        Assert.Equal("Game", GameRun.Top());

        // The game's last level leads Home and plays nothing more.
        (LevelManager.currentSection, LevelManager.currentLevel, called) = (4, 2, false);
        // From section 4 level 2, playNextLevel goes Home without running the callback and leaves
        // the current position as it was.
        LevelManager.playNextLevel(() => called = true);
        Host.Frames(30);
        Assert.False(called);
        Assert.Equal(LocalGlobalSetting.SCENE_HOME, SceneManager.GetActiveScene().name);
        Assert.Equal((4, 2), (LevelManager.currentSection, LevelManager.currentLevel));
    }
}
