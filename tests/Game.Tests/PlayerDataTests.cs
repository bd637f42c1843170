/*
 * Covers the player's saved data: completion progress per section in GameLevelData, the unlock
 * record in GameUnlockData, exp, levels and coins in PlayerData, and the coin check for a hint in
 * the game view. Tests that change the real save run inside Saved. Saved snapshots the prefs file,
 * the max level, the results-screen queues and LevelManager's current level when it is made, and
 * writes them all back on Dispose. The migration and unlock tests use keys starting RULES_TEST_,
 * and the exp tests work out their expected values from the server's level table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelvavik;
using UnityEngine;
using Xunit;

// The player's saved data: section progress, unlock records, exp, levels and coins.
public class PlayerDataTests
{
    // The player's save as it was when made, put back on Dispose: the prefs, what GameData holds
    // of them, the queues the results screen reads and LevelManager's current level; then Home
    // is opened anew to show them.
    public sealed class Saved : IDisposable
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static string PrefsFile => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        readonly string prefs;
        readonly int maxLevel;
        /// <summary>
        /// The queue and current-level snapshots are field initialisers, so they run before the
        /// constructor calls Home and clears the queues.
        /// </summary>
        readonly PlayerExpValueChangee[] expQueue = UIQueueTempData.PlayerExpQueue.ToArray();
        readonly string[] unlockQueue = UIQueueTempData.UnlockGameQueue.ToArray();
        readonly (GameType, int, int, int) current = (LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel, LevelManager.currentlevelCompleteCount);

        public Saved()
        {
            GameRun.Home();
            // The whole prefs file is copied as text, so Dispose can restore every key at once.
            prefs = File.ReadAllText(PrefsFile);
            maxLevel = GameData.GetPlayerData().GetMaxLevel();
            // Empty queues let tests use Single and exact equality on what they add.
            UIQueueTempData.PlayerExpQueue.Clear();
            UIQueueTempData.UnlockGameQueue.Clear();
        }

        public void Dispose()
        {
            File.WriteAllText(PrefsFile, prefs);
            // Writing the file does not change the values in memory; PlayerPrefs' non-public Load
            // is invoked so the restored file is read back in.
            typeof(PlayerPrefs).GetMethod("Load", Hidden).Invoke(null, null);
            GameData data = GameData.Instance;
            // GameData holds the progress, the enter records, the active data and the player
            // values in memory. Each is reset from the restored prefs, or a new object is used
            // where a key is missing.
            data.mGameLevelData = HPrefs.GetValue<GameLevelData>("PUZZLEBOX_LEVEL_DATA") ?? new GameLevelData();
            data.mGameEnterLevelData = new GameEnterLevelRecordData();
            typeof(GameData).GetField("mPlayerActiveData", Hidden).SetValue(data, HPrefs.GetValue<PlayerActiveData>("PUZZLEBOX_PLAYER_ACTIVEDATA") ?? new PlayerActiveData());
            var player = HPrefs.GetValue<PlayerData>("PUZZLEBOX_PLAYER_DATA");
            // SetDefaultValue is non-public; it is given the saved level, exp as an int, and coins
            // to reset the live PlayerData.
            typeof(PlayerData).GetMethod("SetDefaultValue", Hidden).Invoke(GameData.GetPlayerData(), new object[] { player.Level, (int)player.Exp, player.Coin });
            // The max level is not taken from prefs. The value read in the constructor is put
            // back, which undoes tests that call SetMaxLevel.
            GameData.GetPlayerData().SetMaxLevel(maxLevel);
            UIQueueTempData.PlayerExpQueue.Clear();
            UIQueueTempData.UnlockGameQueue.Clear();
            foreach (var e in expQueue) UIQueueTempData.PlayerExpQueue.Enqueue(e);
            foreach (var g in unlockQueue) UIQueueTempData.UnlockGameQueue.Enqueue(g);
            (LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel, LevelManager.currentlevelCompleteCount) = current;
            // Reopening Home makes the screens show the restored values.
            PelvavikSceneManager.DelayLoadToHome(0, true);
            Host.Frames(30);
        }
    }

    static ServerData Server => MonoSingleton<ServerConfig>.Instance.ServerData;

    [Fact]
    public void SectionProgressOnlyMovesForward()
    {
        GameRun.Home();
        var progress = new GameLevelData();
        // Completing level 2 first gives a count of 3, the highest completed id plus one. Lower or
        // equal ids then return false and change nothing.
        Assert.True(progress.SetLevelCompleted(GameType.TANGRAM, 1, 2));
        Assert.False(progress.SetLevelCompleted(GameType.TANGRAM, 1, 1));
        Assert.False(progress.SetLevelCompleted(GameType.TANGRAM, 1, 2));
        Assert.Equal(3, progress.GetSectionCompletedCount(GameType.TANGRAM, 1));
        // Level 3 is higher, so it is new and the count becomes 4.
        Assert.True(progress.SetLevelCompleted(GameType.TANGRAM, 1, 3));
        Assert.Equal(4, progress.GetSectionCompletedCount(GameType.TANGRAM, 1));
        // Progress is kept per mode and section, so other sections read 0.
        Assert.Equal(0, progress.GetSectionCompletedCount(GameType.TANGRAM, 2));
        Assert.Equal(0, progress.GetSectionCompletedCount(GameType.BLOCKS, 1));
    }

    [Fact]
    public void AnOldSaveMigratesItsLevelListAndANewSaveLoadsBack()
    {
        using var saved = new Saved();
        // Old saves kept every completed level id under "Levels" and had no "l".
        HPrefs.SetValue("RULES_TEST_LEVELS", "{\"sections\":[{\"eGameType\":" + (int)GameType.TANGRAM + ",\"gameSections\":[{\"Id\":1,\"Levels\":[0,3,1]}]}]}");
        var loaded = HPrefs.GetValue<GameLevelData>("RULES_TEST_LEVELS");
        // The old list holds ids 0, 3 and 1, and the count becomes 4, the highest id plus one,
        // regardless of the missing 2.
        Assert.Equal(4, loaded.GetSectionCompletedCount(GameType.TANGRAM, 1));
        // Level 2 is below the migrated highest, so it is not new.
        Assert.False(loaded.SetLevelCompleted(GameType.TANGRAM, 1, 2));
        Assert.True(loaded.SetLevelCompleted(GameType.TANGRAM, 1, 4));
        Assert.True(loaded.SetLevelCompleted(GameType.BLOCKS, 2, 0));

        // Stored and read back, the data keeps the migrated Tangram progress (5 after level 4) and
        // the new Blocks entry.
        HPrefs.SetValue("RULES_TEST_LEVELS", loaded);
        var reloaded = HPrefs.GetValue<GameLevelData>("RULES_TEST_LEVELS");
        Assert.Equal(5, reloaded.GetSectionCompletedCount(GameType.TANGRAM, 1));
        Assert.Equal(1, reloaded.GetSectionCompletedCount(GameType.BLOCKS, 2));
        Assert.Equal(0, reloaded.GetSectionCompletedCount(GameType.BLOCKS, 1));
    }

    [Fact]
    public void AnUnlockIsRecordedOnceRemovedAndKeptOverAReload()
    {
        using var saved = new Saved();
        // As the unlock screens use the bought games' record.
        var unlocks = new GameUnlockData("RULES_TEST_UNLOCKS", true);
        unlocks.ReadUnlockData();
        var told = new List<(enUnlockGameType, string)>();
        // Each successful unlock is reported here, so the list shows that the repeated unlock was
        // not announced.
        unlocks.OnUnLockGames = (how, game) => told.Add((how, game));
        Assert.True(unlocks.DoUnlockGame("BLOCKS", enUnlockGameType.buy));
        Assert.False(unlocks.DoUnlockGame("BLOCKS", enUnlockGameType.buy));
        Assert.Equal(new[] { (enUnlockGameType.buy, "BLOCKS") }, told);

        // A new instance over the same key reads the unlock back from storage.
        var reloaded = new GameUnlockData("RULES_TEST_UNLOCKS", true);
        reloaded.ReadUnlockData();
        Assert.True(reloaded.IsUnlock("BLOCKS"));
        Assert.False(reloaded.IsUnlock("TANGRAM"));
        // Removing returns true only when there was an entry to remove, and the removal is stored,
        // as the third instance shows.
        Assert.True(reloaded.RemoveUnlockGame("BLOCKS"));
        Assert.False(reloaded.RemoveUnlockGame("BLOCKS"));

        var again = new GameUnlockData("RULES_TEST_UNLOCKS", true);
        again.ReadUnlockData();
        Assert.False(again.IsUnlock("BLOCKS"));
    }

    [Fact]
    public void ExpLevelsUpWithTheSurplusCarriedCreditsTheLevelUpCoinsAndIsSaved()
    {
        using var saved = new Saved();
        (LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel) = (GameType.TANGRAM, 1, 0);
        PlayerData player = GameData.GetPlayerData();
        int level = player.Level, coin = player.Coin;
        long exp = player.Exp;
        var table = Server.userLevel;
        // gain is the exp for level + 1 plus the exp for level + 2, less the exp held, plus 7, so
        // 7 should remain after two level-ups. For example, with 30 and 50 needed and 10 held,
        // gain is 77, and 10 + 77 - 30 - 50 = 7.
        int gain = (int)(table.GetLevelExp(level + 1) + table.GetLevelExp(level + 2) - exp + 7);
        // The games that two level-ups should unlock are those whose unlock level lies above level
        // and at most level + 2 and that are not already unlocked, in catalogue order.
        var newGames = GameConfig.GetGames().Select(g => g.GameType)
            .Where(g => Server.gameUnclock.GetUnlockGameLevel(g) > level && Server.gameUnclock.GetUnlockGameLevel(g) <= level + 2 && !GameData.GetGameUnLockData().IsUnlock(g)).ToList();

        player.AddExp(gain, enXpChangeType.game);

        Assert.Equal((level + 2, 7L), (player.Level, player.Exp));
        Assert.Equal(coin + table.GetLevelUpCoin(level + 1) + table.GetLevelUpCoin(level + 2), player.Coin);
        var stored = HPrefs.GetValue<PlayerData>("PUZZLEBOX_PLAYER_DATA");
        Assert.Equal((player.Level, player.Exp, player.Coin), (stored.Level, stored.Exp, stored.Coin));
        // The results screen animates from this record; the games the new level reached are unlocked and announced.
        var shown = UIQueueTempData.PlayerExpQueue.Single();
        // One queue record covers the whole gain, with the exp before and after, the level before
        // and the coins before.
        Assert.Equal((exp, exp + gain, level, coin), (shown.BeforeValue, shown.AfterValue, shown.CurrentLevel, shown.OldCoin));
        Assert.Equal(newGames, UIQueueTempData.UnlockGameQueue);
        Assert.All(newGames, g => Assert.True(GameData.GetGameUnLockData().IsUnlock(g)));
    }

    [Fact]
    public void AtTheLevelCapExpGainsNoMoreLevels()
    {
        using var saved = new Saved();
        (LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel) = (GameType.TANGRAM, 1, 0);
        PlayerData player = GameData.GetPlayerData();
        int level = player.Level, coin = player.Coin;
        var table = Server.userLevel;
        // With the cap two levels up, the exp added below is enough for more than two levels, yet
        // the player ends only one level up with only that level's coins.
        player.SetMaxLevel(level + 2);

        player.AddExp(table.GetLevelExp(level + 1) + table.GetLevelExp(level + 2) * 3, enXpChangeType.game);

        Assert.Equal(level + 1, player.Level);
        Assert.Equal(coin + table.GetLevelUpCoin(level + 1), player.Coin);
        Assert.Equal(999999999, player.GetUpgradeLevelNeedExp());
    }

    [Fact]
    public void AHintIsRefusedWhenTheCoinsDoNotCoverIt()
    {
        using var saved = new Saved();
        LevelManager.playGame(GameType.TANGRAM, 1, 0);
        Host.Frames(30);
        PlayerData player = GameData.GetPlayerData();
        // Coins are set to exactly the hint price, so the first hint spends them all.
        int price = Server.global.hintCoin;
        // AddCoin with the difference sets the balance to the price; the difference may be
        // negative.
        player.AddCoin(price - player.Coin, enCoinChangeType.video);

        // The first hint is paid: coins drop to 0 and the game screen stays on top.
        GameRun.View<GameView>().OnBtnHintClicked();
        Assert.Equal(0, player.Coin);
        Assert.Equal("Game", GameRun.Top());

        // With 0 coins the second hint is refused and spends nothing. The Shop opens a few frames
        // later, and the saved coins are 0 as well.
        GameRun.View<GameView>().OnBtnHintClicked();
        Assert.Equal(0, player.Coin);
        Host.Frames(5);
        Assert.Equal("Shop", GameRun.Top());
        Assert.Equal(0, HPrefs.GetValue<PlayerData>("PUZZLEBOX_PLAYER_DATA").Coin);
    }
}
