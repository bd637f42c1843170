/*
 * Drives the home, section and level screens through a running game host and checks where they
 * lead. Each test starts on Home with a Saved snapshot taken in the constructor and put back in
 * Dispose. The test sets up progress, coins or unlocks through Saved's static helpers, taps
 * buttons or calls view handlers, and advances frames. It then asserts on the top context, the
 * view stack, the active scene and on-screen text. Tap, Solve and Text are shared helpers that
 * ShopAdsTests also uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The shell's jobs: choosing a mode, a section and a level, the results screen, unlocking sections
// and games; then the rules of the context stack that every screen rests on.
public class ShellTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each fact, so every test gets its own snapshot, taken in the
    /// constructor and restored in Dispose.
    /// </summary>
    readonly Saved saved;

    /// <summary>
    /// Home runs before the snapshot so that the state put back later is the state a test starts
    /// from on the home screen.
    /// </summary>
    public ShellTests()
    {
        GameRun.Home();
        saved = new Saved();
    }

    public void Dispose()
    {
        // The data is put back first so that the return to Home, and the next test's own snapshot,
        // see it as it was before this test.
        saved.Dispose();
        GameRun.Home();
    }

    [Fact]
    public void ChoosingAModeASectionAndALevelFromHomeOpensTheLevel()
    {
        // With levels 0–2 of section 1 done, tapping the section opens its level list instead of
        // going straight into a level.
        Saved.Progress(GameType.TANGRAM, 1, 3);
        Tap(GameRun.View<HomeView>().content, "TANGRAM");
        Assert.Equal("SectionSelect", GameRun.Top());
        // a finished section opens its level list
        Tap(GameRun.View<SectionSelectView>().group.transform, "1");
        Assert.Equal("LevelSelect", GameRun.Top());
        // The index is zero-based: clicking 1 opens the second level, which the game labels "Level
        // 2".
        GameRun.View<LevelSelectView>().OnLevelClicked(1);
        // Thirty frames give the Tangram scene time to load before the active scene is read.
        Host.Frames(30);
        Assert.Equal("Tangram", SceneManager.GetActiveScene().name);
        Assert.Equal("Game", GameRun.Top());
        Assert.Equal("Level 2", Text("GameView/txtLevel"));
    }

    [Fact]
    public void NextOnTheResultsScreenPlaysTheNextLevel()
    {
        // With level 0 already done, replaying it leaves the section's progress at 1, and Next
        // moves on to index 1, shown as "Level 2".
        Saved.Progress(GameType.TANGRAM, 1, 0);
        LevelManager.playGame(GameType.TANGRAM, 1, 0);
        Host.Frames(30);
        Solve();
        Assert.Equal("LevelSettlement", GameRun.Top());
        Assert.Equal(1, LevelManager.getProgress(1));
        GameRun.View<LevelSettleMentView>().OnBtnNextClicked();
        Host.Frames(30);
        // Only Game is left on the stack, so Next removed the results context rather than stacking
        // a new screen over it.
        Assert.Equal(new[] { "Game" }, Host.ViewStack());
        Assert.Equal(1, LevelManager.currentLevel);
        Assert.Equal("Level 2", Text("GameView/txtLevel"));
    }

    [Fact]
    public void NextAfterASectionsLastLevelOpensTheSectionsOrTheNextSection()
    {
        // The first completion of a section goes home to its list, which shows it done.
        Saved.Progress(GameType.TANGRAM, 1, 2);
        // Index 2 is the section's third and last level, as the "3/3" below confirms; before this
        // solve only two levels were done.
        LevelManager.playGame(GameType.TANGRAM, 1, 2);
        Host.Frames(30);
        Solve();
        GameRun.View<LevelSettleMentView>().OnBtnNextClicked();
        // Sixty frames rather than thirty, because Next here loads the Home scene instead of
        // staying in the level scene.
        Host.Frames(60);
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal("SectionSelect", GameRun.Top());
        Assert.Equal("3/3", Text("1/progress"));
        // A replay of that last level goes on to the next section's first level.
        LevelManager.playGame(GameType.TANGRAM, 1, 2);
        Host.Frames(30);
        Solve();
        GameRun.View<LevelSettleMentView>().OnBtnNextClicked();
        Host.Frames(30);
        Assert.Equal("Game", GameRun.Top());
        Assert.Equal((2, 0), (LevelManager.currentSection, LevelManager.currentLevel));
        Assert.Equal("Shapes", Text("GameView/txtSectionName"));
    }

    [Fact]
    public void ALevelUpOnTheResultsGivesItsCoinsAndTheVideoDoublesThem()
    {
        MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.levelUpVideo = 0; // the video is offered at any level
        Saved.Progress(GameType.TANGRAM, 1, 1);
        LevelManager.playGame(GameType.TANGRAM, 1, 1);
        Host.Frames(30);
        // Leaves the player one exp short of the next level, so the exp from solving this level is
        // enough for a level-up.
        Saved.ExpShortOfALevel(1);
        int coins = GameData.GetPlayerData().Coin;
        // The reward is read before solving, for the level the player is about to reach, so the
        // asserts compare against that level's payout.
        int reward = MonoSingleton<ServerConfig>.Instance.ServerData.userLevel.GetLevelUpCoin(GameData.GetPlayerData().Level + 1);
        Solve();
        Host.Frames(90); // the exp bar runs to the level-up and its reward
        Assert.Equal(coins + reward, GameData.GetPlayerData().Coin);
        Host.Call("LevelSettleMentView.OnBtnWatchVideoClicked", new string[0]);
        Host.Frames(120);
        // Watching the video pays the same reward again, so the balance ends at coins + 2 ×
        // reward.
        Assert.Equal(coins + 2 * reward, GameData.GetPlayerData().Coin);
        // the coins fly to the counter and the next level opens
        Assert.Equal("Game", GameRun.Top());
        // The level played was index 1, and after the reward flow the game moved on to index 2.
        Assert.Equal(2, LevelManager.currentLevel);
        // a level-up that pays no coins shows the result buttons
        MonoSingleton<ServerConfig>.Instance.ServerData.userLevel.coin = new List<int> { 0 };
        // This second level-up runs in the level that the first reward flow opened, with no new
        // playGame call.
        Saved.ExpShortOfALevel(1);
        Solve();
        Host.Frames(90);
        // nextBtn is private, so it is read by reflection; a full scale means its appearance has
        // finished, not just that it is active.
        var next = (Button)typeof(LevelSettleMentView).GetField("nextBtn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameRun.View<LevelSettleMentView>());
        Assert.True(next.gameObject.activeSelf);
        Assert.Equal(Vector3.one, next.transform.localScale);
    }

    [Fact]
    public void ASectionUnlocksWithCoins()
    {
        // One level done leaves section 2 locked, so tapping it opens the unlock pop-up.
        Saved.Progress(GameType.TANGRAM, 1, 1);
        Saved.Coins(150);
        Tap(GameRun.View<HomeView>().content, "TANGRAM");
        Tap(GameRun.View<SectionSelectView>().group.transform, "2");
        Assert.Equal("UnLockSection", GameRun.Top());
        Host.Call("UnLockSectionView.OnBtnUnlockSectionClicked", new string[0]);
        Assert.Equal("SectionSelect", GameRun.Top());
        // Starting from 150 coins and ending at 50 shows that the section costs 100 coins.
        Assert.Equal(50, GameData.GetPlayerData().Coin);
        // IsLock is false only because the purchase went into the bought-section list; the trial
        // test below shows that a trial leaves IsLock true.
        Assert.False(MonoSingleton<GameLockData>.Instance.IsLock(GameType.TANGRAM, 2));
        // the unlocked section now plays
        Tap(GameRun.View<SectionSelectView>().group.transform, "2");
        Assert.Equal("Game", GameRun.Top());
        Assert.Equal("Shapes", Text("GameView/txtSectionName"));
    }

    [Fact]
    public void WithoutEnoughCoinsASectionStaysLockedAndTheShopOpens()
    {
        Saved.Progress(GameType.TANGRAM, 1, 1);
        // Ninety-nine coins is one short of the 100 this section costs, so the unlock fails,
        // nothing is charged and the shop opens.
        Saved.Coins(99);
        Tap(GameRun.View<HomeView>().content, "TANGRAM");
        Tap(GameRun.View<SectionSelectView>().group.transform, "2");
        Host.Call("UnLockSectionView.OnBtnUnlockSectionClicked", new string[0]);
        Assert.Equal("Shop", GameRun.Top());
        Assert.Equal(99, GameData.GetPlayerData().Coin);
        Assert.True(MonoSingleton<GameLockData>.Instance.IsLock(GameType.TANGRAM, 2));
    }

    [Fact]
    public void ASectionOpensOnceTheSectionsBeforeItAreCompletedAPaidFirstOneOnlyWhenBought()
    {
        // With all three levels of section 1 done, section 2 opens without payment and goes
        // straight into its first level.
        Saved.Progress(GameType.TANGRAM, 1, 3);
        Tap(GameRun.View<HomeView>().content, "TANGRAM");
        Tap(GameRun.View<SectionSelectView>().group.transform, "2");
        Assert.Equal("Game", GameRun.Top());
        Assert.Equal("Shapes", Text("GameView/txtSectionName"));
        // a paid section first in its list (the extended one, made paid here) has none before it
        var extra = GameConfig.GetSection(GameType.TANGRAM, 4);
        extra.needUnlock = 1;
        try { Assert.True(MonoSingleton<GameLockData>.Instance.IsLock(GameType.TANGRAM, 4)); }
        finally { extra.needUnlock = 0; }
    }

    [Fact]
    public void AGameUnlocksWithCoins()
    {
        Saved.LockGame("BLOCKS");
        // Ending at 50 from 250 shows that the game costs 200 coins.
        Saved.Coins(250);
        Tap(GameRun.View<HomeView>().content, "BLOCKS");
        Assert.Equal("UnLockGame", GameRun.Top());
        Host.Call("UnLockGameView.OnBtnUnlockGameClicked", new string[0]);
        Assert.Equal("Home", GameRun.Top());
        Assert.Equal(50, GameData.GetPlayerData().Coin);
        Assert.True(GameData.GetGameUnLockData().IsUnlock("BLOCKS"));
    }

    [Fact]
    public void AGameTheNewLevelReachesIsUnlockedAnnouncedAtHomeAndPlays()
    {
        Saved.LockGame("BLOCKS");
        // A temporary trial unlock, so that the test can check that the level-up turns it into a
        // permanent unlock and ends the trial.
        GameData.GetTempGameUnlockData().DoUnlockGame("BLOCKS", enUnlockGameType.trial); // on a video trial
        // Zero done clears all BLOCKS progress, so playing it later starts at its newbie level.
        Saved.Progress(GameType.BLOCKS, 1, 0);
        // The game's unlock level is set to the player's next level, so the coming level-up is
        // what unlocks it.
        MonoSingleton<ServerConfig>.Instance.ServerData.gameUnclock.games.Find(g => g.type == "BLOCKS").level = GameData.GetPlayerData().Level + 1;
        (LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel) = (GameType.TANGRAM, 1, 0);
        // Zero short puts the exp exactly at the next level's need, so the level-up happens at
        // once and the unlock is already asserted on the next line.
        Saved.ExpShortOfALevel(0);
        Assert.True(GameData.GetGameUnLockData().IsUnlock("BLOCKS"));
        // The return home is where the queued new-game announcement shows.
        PelvavikSceneManager.DelayLoadToHome(0, true);
        Host.Frames(30);
        Assert.Equal("UnLockNewGame", GameRun.Top());
        Host.Call("UnLockNewGameView.OnBtnPlayGameClicked", new string[0]);
        Host.Frames(60);
        // an unlocked game, its trial ended: its newbie level opens
        Assert.False(GameData.GetTempGameUnlockData().IsUnlock("BLOCKS"));
        Assert.Equal("Blocks", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ANewGameIsAnnouncedOnTheSectionListNotOverALevelAndLeavesTheGamePlayed()
    {
        Saved.Progress(GameType.TANGRAM, 1, 1);
        // Queues the announcement directly, as a level-up would, so that it shows when the mode's
        // section list opens.
        UIQueueTempData.UnlockGameQueue.Enqueue("BLOCKS");
        Tap(GameRun.View<HomeView>().content, "TANGRAM");
        Assert.Equal("UnLockNewGame", GameRun.Top());
        Host.Call("UnLockNewGameView.OnBtnCloseClicked", new string[0]);
        // One level done means section 1 goes straight into a level; the announcement did not
        // switch the game away from Tangram.
        Tap(GameRun.View<SectionSelectView>().group.transform, "1");
        Assert.Equal("Tangram", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "Game" }, Host.ViewStack());
        Assert.Equal(GameType.TANGRAM, LevelManager.gameType);
    }

    [Fact]
    public void AVideoGivesALockedGameATrialAndStartsIt()
    {
        Saved.LockGame("BLOCKS");
        // No BLOCKS level done, so the trial starts the newbie level instead of a section list.
        Saved.Progress(GameType.BLOCKS, 1, 0);
        Tap(GameRun.View<HomeView>().content, "BLOCKS");
        Host.Call("UnLockGameView.OnBtnWatchVideoClicked", new string[0]);
        Host.Frames(120);
        Assert.True(GameData.GetTempGameUnlockData().IsUnlock("BLOCKS"));
        // A video gives only the temporary trial; the permanent unlock list stays without the
        // game.
        Assert.False(GameData.GetGameUnLockData().IsUnlock("BLOCKS"));
        // no level done yet: the trial starts with the newbie level
        Assert.Equal("Blocks", SceneManager.GetActiveScene().name);
        Assert.Equal("Game", GameRun.Top());
    }

    [Fact]
    public void ASectionTrialWaitsBehindTheLoadingScreenForItsVideoThenOpensTheLevels()
    {
        Saved.Progress(GameType.TANGRAM, 1, 1);
        Tap(GameRun.View<HomeView>().content, "TANGRAM");
        Tap(GameRun.View<SectionSelectView>().group.transform, "2");
        // Uses up the ready video elsewhere, so the watch click has to wait on the loading screen.
        AdsManager.Instance.showRewardVideo("elsewhere"); // the next video is still loading
        Host.Frames(2);
        GameRun.View<UnLockSectionView>().OnBtnWatchVideoClicked();
        Host.Frames(2);
        Assert.Equal("VideoLoading", GameRun.Top());
        Host.Frames(150);
        // Once the video plays, the trial opens section 2's level list alone on the stack.
        Assert.Equal(new[] { "LevelSelect" }, Host.ViewStack());
        Assert.Equal(2, LevelManager.currentSection);
        Assert.True(GameData.GetTempSectionUnlockData().IsUnlock("2"));
        // A trial goes into the temporary section list, which is keyed by the section number as a
        // string; the section still counts as locked.
        Assert.True(MonoSingleton<GameLockData>.Instance.IsLock(GameType.TANGRAM, 2));
    }

    [Fact]
    public void ClosingTheLoadingScreenStopsWaitingForTheTrialVideo()
    {
        Saved.LockGame("BLOCKS");
        Tap(GameRun.View<HomeView>().content, "BLOCKS");
        AdsManager.Instance.showRewardVideo("elsewhere"); // the next video is still loading
        Host.Frames(2);
        GameRun.View<UnLockGameView>().OnBtnWatchVideoClicked();
        Host.Frames(2);
        // Closing the loading screen before the video is ready must cancel the wait, so that no
        // trial is granted when the video later becomes ready.
        GameRun.View<VideoLoadingView>().OnClose();
        Host.Frames(150);
        // no video later, no trial, the pop-up still open
        Assert.Equal("UnLockGame", GameRun.Top());
        Assert.False(GameData.GetTempGameUnlockData().IsUnlock("BLOCKS"));
        // the same for a section's trial
        Host.Call("UnLockGameView.OnBtnCloseClicked", new string[0]);
        Saved.Progress(GameType.TANGRAM, 1, 1);
        Tap(GameRun.View<HomeView>().content, "TANGRAM");
        Tap(GameRun.View<SectionSelectView>().group.transform, "2");
        AdsManager.Instance.showRewardVideo("elsewhere");
        Host.Frames(2);
        GameRun.View<UnLockSectionView>().OnBtnWatchVideoClicked();
        Host.Frames(2);
        GameRun.View<VideoLoadingView>().OnClose();
        Host.Frames(150);
        Assert.Equal("UnLockSection", GameRun.Top());
        Assert.False(GameData.GetTempSectionUnlockData().IsUnlock("2"));
    }

    [Fact]
    public void TheContextStackPausesResumesAndPopsAnyTypeItHolds()
    {
        var home = GameRun.View<HomeView>();
        var contexts = ContextManager.Instance;
        // Pushing two contexts over Home pauses Home, as the animator state shows.
        contexts.Push(new SettingContext());
        contexts.Push(new ShopContext(IAPFrom.other));
        Assert.Equal(new[] { "Home", "Setting", "Shop" }, Host.ViewStack());
        Assert.Equal("OnPause", home.GetComponent<Animator>().GetPlayedState(0));
        // a type under the top goes, its view exits, the top is not resumed
        contexts.Pop(UIType.SettingView, true);
        Assert.Equal(new[] { "Home", "Shop" }, Host.ViewStack());
        Assert.False(UIManager.Instance.GetView(UIType.SettingView).gameObject.activeSelf);
        Assert.Equal("OnEnter", GameRun.View<ShopView>().GetComponent<Animator>().GetPlayedState(0));
        // a type not in the stack changes nothing
        contexts.Pop(UIType.LevelSelectView, true);
        Assert.Equal(new[] { "Home", "Shop" }, Host.ViewStack());
        // the top goes and the one under it resumes
        contexts.Pop(UIType.ShopView, true);
        Assert.Equal(new[] { "Home" }, Host.ViewStack());
        Assert.Equal("OnResume", home.GetComponent<Animator>().GetPlayedState(0));
        // PopAll keeps the kept types, wherever they are
        contexts.Push(new SettingContext());
        // Everything is removed except the listed types, so Home stays active and Setting's view
        // is deactivated.
        contexts.PopAll(new List<UIType> { UIType.HomeView });
        Assert.Equal(new[] { "Home" }, Host.ViewStack());
        Assert.False(UIManager.Instance.GetView(UIType.SettingView).gameObject.activeSelf);
        Assert.True(home.gameObject.activeSelf);
    }

    // Taps the button of a list item (a mode, a section) by its name.
    internal static void Tap(Transform list, string item)
    {
        // Finds the item by its child's name and invokes the button's onClick directly; Find
        // returns null for an unknown name, and the call then fails.
        list.Find(item).GetComponent<Button>().onClick.Invoke();
        // Thirty frames let the opened view or scene settle before the caller asserts.
        Host.Frames(30);
    }

    // Drags every piece of the Tangram level to where it fits, as a player would.
    internal static void Solve()
    {
        foreach (var piece in UnityEngine.Object.FindObjectsOfType<PieceController>().ToList())
        {
            // Each piece goes to the position its own getCorrectPos gives, so every piece ends in
            // place in turn.
            var to = piece.getCorrectPos();
            Host.Drag(piece.name, to.x, to.y);
        }
        // Frames for the game to detect the solved level and open the results screen.
        Host.Frames(30);
    }

    // The text of the active Text at "parent/name".
    internal static string Text(string path)
    {
        // FindObjectsOfType skips inactive objects, and only the direct parent's name is matched;
        // a root object matches "/name", because null plus "/" is "/". First throws if nothing
        // matches.
        return UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.transform.parent?.name + "/" + t.name == path).text;
    }
}

// What a test may change, put back when it ends: coins, level progress, unlocks, the server's
// settings, the ad switches, the purchase and video prefs, and the paying store.
public sealed class Saved : IDisposable
{
    /// <summary>
    /// These prefs are kept as strings; a key that is absent is recorded as null, so Dispose
    /// deletes it instead of writing a value.
    /// </summary>
    static readonly string[] keys = { "PUZZLEBOX_RECHARGE_USER", "PUZZLEBOX_VIDEO_DAY", "PUZZLEBOX_VIDEO_COUNT", "PUZZLEBOX_COINTIP_USER", "PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME" };
    /// <summary>
    /// Replace makes PopulateObject build new lists instead of adding to the existing ones, so that
    /// lists changed by a test come back exactly as they were.
    /// </summary>
    static readonly JsonSerializerSettings replace = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
    /// <summary>
    /// The fields are filled when new Saved() runs, so the snapshot is the state at that moment.
    /// </summary>
    readonly string player = JsonConvert.SerializeObject(GameData.GetPlayerData());
    readonly PlayerExpValueChangee[] expQueue = UIQueueTempData.PlayerExpQueue.ToArray();
    readonly string[] gameQueue = UIQueueTempData.UnlockGameQueue.ToArray();
    readonly string progress = JsonConvert.SerializeObject(GameData.Instance.mGameLevelData);
    readonly string server = JsonConvert.SerializeObject(MonoSingleton<ServerConfig>.Instance.ServerData);
    readonly string remote = JsonConvert.SerializeObject(RemoteConfig.Instance);
    /// <summary>
    /// One copied name list for each list that Unlocks yields; Dispose matches them by position, so
    /// both rely on Unlocks keeping its order.
    /// </summary>
    readonly List<string>[] unlocks = Unlocks().Select(u => Names(u).ToList()).ToArray();
    readonly string[] prefs = keys.Select(k => PlayerPrefs.HasKey(k) ? PlayerPrefs.GetString(k) : null).ToArray();
    /// <summary>
    /// Only records whether ads were removed; Dispose deletes the key only when they were not
    /// removed at the start.
    /// </summary>
    readonly bool adsRemoved = AdsManager.isAdsRemoved();

    public void Dispose()
    {
        // Every test ends with the store refusing payment again.
        UnityEngine.Purchasing.StoreStandIn.PayForTests = false;
        // Writes the saved values into the existing player object instead of replacing it, then
        // persists it.
        JsonConvert.PopulateObject(player, GameData.GetPlayerData());
        HPrefs.SetValue("PUZZLEBOX_PLAYER_DATA", GameData.GetPlayerData());
        UIQueueTempData.PlayerExpQueue.Clear();
        foreach (var e in expQueue) UIQueueTempData.PlayerExpQueue.Enqueue(e);
        UIQueueTempData.UnlockGameQueue.Clear();
        foreach (var g in gameQueue) UIQueueTempData.UnlockGameQueue.Enqueue(g);
        // Level progress is replaced with a freshly deserialized object and then persisted.
        GameData.Instance.mGameLevelData = JsonConvert.DeserializeObject<GameLevelData>(progress);
        HPrefs.SetValue("PUZZLEBOX_LEVEL_DATA", GameData.Instance.mGameLevelData);
        JsonConvert.PopulateObject(server, MonoSingleton<ServerConfig>.Instance.ServerData, replace);
        JsonConvert.PopulateObject(remote, RemoteConfig.Instance, replace);
        var lists = Unlocks().ToArray();
        for (int i = 0; i < lists.Length; i++)
        {
            // Names returns the live private list, so clearing and refilling it restores the data
            // itself before WriteUnlockData persists it.
            Names(lists[i]).Clear();
            Names(lists[i]).AddRange(unlocks[i]);
            lists[i].WriteUnlockData();
        }
        for (int i = 0; i < keys.Length; i++)
        {
            if (prefs[i] == null) PlayerPrefs.DeleteKey(keys[i]); else PlayerPrefs.SetString(keys[i], prefs[i]);
        }
        if (!adsRemoved) PlayerPrefs.DeleteKey("ads_removed");
    }

    public static void Coins(int coins)
    {
        // Adds the difference from the current balance: with 30 coins, Coins(150) adds 120 and
        // Coins(0) adds −30.
        GameData.GetPlayerData().AddCoin(coins - GameData.GetPlayerData().Coin, enCoinChangeType.shop, false);
    }

    // The player's exp this much short of the next level (no results screen left to show it).
    public static void ExpShortOfALevel(int exp)
    {
        var player = GameData.GetPlayerData();
        // For example, with a need of 500 and 480 exp, exp = 1 adds 19 and leaves the player at
        // 499, one short.
        player.AddExp(player.GetUpgradeLevelNeedExp() - (int)player.Exp - exp, enXpChangeType.game);
        // Empties the exp queue so that no results screen has a pending exp gain to animate.
        UIQueueTempData.PlayerExpQueue.Clear();
    }

    // n rewarded videos left today.
    public static void VideosLeft(int n)
    {
        HPrefs.SetValue("PUZZLEBOX_VIDEO_DAY", DateTime.Today);
        // Marks today as the video day with videoTimes − n already used; with videoTimes 5,
        // VideosLeft(1) records 4.
        HPrefs.SetValue("PUZZLEBOX_VIDEO_COUNT", MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoTimes - n);
    }

    // The mode with only its first `done` levels of this section done.
    public static void Progress(GameType game, int section, int done)
    {
        var data = GameData.Instance.mGameLevelData;
        // Drops every section's progress for the mode, then marks levels 0 to done − 1 of the
        // given section complete.
        data.mLevelProgress.RemoveAll(s => s.eGameType == game);
        for (int i = 0; i < done; i++) GameData.SetLevelCompleted(game, section, i);
    }

    // The game neither bought nor on trial, and far above the player's level.
    public static void LockGame(string game)
    {
        // Removes the name from all four lists, including the section lists, so the game is
        // neither bought nor on trial.
        foreach (var list in Unlocks()) Names(list).Remove(game);
        MonoSingleton<ServerConfig>.Instance.ServerData.gameUnclock.games.Find(g => g.type == game).level = 1000;
    }

    /// <summary>
    /// The order here must match the order in which Saved's snapshot and Dispose walk the lists.
    /// BoughtSections is non-public, so it is read by reflection.
    /// </summary>
    static IEnumerable<GameUnlockData> Unlocks()
    {
        yield return GameData.GetGameUnLockData();
        yield return GameData.GetTempGameUnlockData();
        yield return GameData.GetTempSectionUnlockData();
        yield return (GameUnlockData)typeof(GameLockData).GetProperty("BoughtSections", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MonoSingleton<GameLockData>.Instance);
    }

    static List<string> Names(GameUnlockData data)
    {
        // Returns the GameUnlockData's own private list, not a copy, so callers' changes alter the
        // data itself.
        return (List<string>)typeof(GameUnlockData).GetField("unlockGames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(data);
    }
}
