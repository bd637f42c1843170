/*
 * Tests the shop, rewarded videos and their daily limit, the discount offer, interstitials and the
 * banner. Like ShellTests, each test starts on Home with a Saved snapshot, and additionally with
 * no coins and no recharge flag. StoreStandIn.PayForTests is off unless a test turns it on, and
 * Saved's Dispose turns it off again. Ad outcomes are checked by capturing console output with
 * Printed and looking for "[ads]" lines. Level play reuses ShellTests.Solve and ShellTests.Text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelvavik;
using UnityEngine.Purchasing;
using Xunit;

// The shop (the store answers unpaid unless a test makes it pay), rewarded videos and their daily
// limit, and when interstitials and the banner show.
public class ShopAdsTests : IDisposable
{
    readonly Saved saved;

    public ShopAdsTests()
    {
        GameRun.Home();
        saved = new Saved();
        // Set after the snapshot, so Dispose brings back the real flag and balance.
        GameData.IsRechargeUser = false;
        Saved.Coins(0);
    }

    public void Dispose()
    {
        saved.Dispose();
        GameRun.Home();
    }

    [Fact]
    public void APurchaseIsRefusedByTheUnpaidStoreAndGrantsNothing()
    {
        Buy("660_coins_no_ads_4_99");
        Assert.Equal(0, GameData.GetPlayerData().Coin);
        Assert.False(GameData.HasBoughtNoAd());
        Assert.False(GameData.IsRechargeUser);
        // No loading view is left behind after the failed purchase, and the shop is still on top.
        Assert.Null(GameRun.View<ShopLoadingView>());
        Assert.Equal("Shop", GameRun.Top());
    }

    [Fact]
    public void WhenTheStorePaysACoinProductGivesItsCoins()
    {
        StoreStandIn.PayForTests = true;
        Buy("240_coins_1_99");
        Assert.Equal(240, GameData.GetPlayerData().Coin);
        Assert.True(GameData.IsRechargeUser);
        Assert.False(GameData.HasBoughtNoAd());
    }

    [Fact]
    public void TheShopsRestoreButtonGivesBackTheNoAdsTheStoreSoldButNotItsCoins()
    {
        StoreStandIn.PayForTests = true;
        Buy("660_coins_no_ads_4_99");
        // Removes the no-ads flag and the coins first, so only the restore can bring no-ads back.
        UnityEngine.PlayerPrefs.DeleteKey("ads_removed");
        Saved.Coins(0);
        Host.Call("ShopView.OnBtnRestoreClicked", new string[0]);
        Host.Frames(5);
        Assert.True(GameData.HasBoughtNoAd());
        Assert.Equal(0, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void APlayerShortOfCoinsForAHintIsOfferedTheDiscountAfterAQuarterHourOnline()
    {
        // mOnlineSaved is private and not covered by Saved, so it is read by reflection and put
        // back in finally.
        var online = typeof(GameData).GetField("mOnlineSaved", BindingFlags.Instance | BindingFlags.NonPublic);
        object before = online.GetValue(GameData.Instance);
        try
        {
            Saved.Progress(GameType.TANGRAM, 1, 2);
            LevelManager.playGame(GameType.TANGRAM, 1, 1);
            Host.Frames(30);
            // With zero coins a hint cannot be paid for, so the shop opens instead.
            Host.Call("GameView.OnBtnHintClicked", new string[0]);
            Assert.Equal("Shop", GameRun.Top());
            // Marks the player as online for the full discount interval.
            online.SetValue(GameData.Instance, LocalGlobalSetting.DISCOUNT_INTERVAL_TIME);
            // the next level opened from Home: the offer waits for the level's scene
            GameRun.Home();
            LevelManager.playGame(GameType.TANGRAM, 1, 2);
            Host.Frames(30);
            // The offer is stacked on top of the level's Game context instead of opening at Home.
            Assert.Equal(new[] { "Game", "Discount" }, Host.ViewStack());
        }
        finally
        {
            online.SetValue(GameData.Instance, before);
        }
    }

    [Fact]
    public void TheDiscountOfferBuysItsCoinsAndCloses()
    {
        StoreStandIn.PayForTests = true;
        ContextManager.Instance.Push(new DiscountContext());
        Host.Frames(5);
        Assert.Equal("$0.99", ShellTests.Text("DiscountView/txtPrice"));
        Host.Call("DiscountView.OnBtnBuyClicked", new string[0]);
        Host.Frames(30);
        // Buying the offer pays 240 coins and closes it, leaving Home on top.
        Assert.Equal(240, GameData.GetPlayerData().Coin);
        Assert.Equal("Home", GameRun.Top());
    }

    [Fact]
    public void WhenTheStorePaysTheNoAdsProductStopsInterstitialsAndTheBanner()
    {
        // Zero thresholds let both ad types show at any progress.
        RemoteConfig.Instance.interstitial_level_show = 0;
        RemoteConfig.Instance.banner_level_show = 0;
        // Loads an interstitial so the later check shows that no-ads, not a missing ad, is what
        // stops it.
        AdsManager.Instance.loadInterstitial();
        Assert.Contains("[ads] banner shown", Printed(() => AdsManager.Instance.showBanner()));
        Assert.True(AdsManager.Instance.isInterstitialReady());
        StoreStandIn.PayForTests = true;
        Assert.Contains("[ads] banner removed", Printed(() => Buy("remove_ads_1_99")));
        Assert.True(GameData.HasBoughtNoAd());
        string printed = Printed(() =>
        {
            Assert.False(AdsManager.Instance.showInterstitial());
            AdsManager.Instance.showBanner();
        });
        Assert.DoesNotContain("[ads] interstitial shown", printed);
        Assert.DoesNotContain("[ads] banner shown", printed);
    }

    [Fact]
    public void TheShopsVideoGivesItsCoinsUntilTheDailyLimit()
    {
        Saved.VideosLeft(1);
        // With one video left, one watch pays the reward and leaves zero for today.
        Assert.Contains("[ads] rewarded video shown", Printed(WatchShopVideo));
        Assert.Equal(Reward, GameData.GetPlayerData().Coin);
        Assert.Equal(0, GameData.GetVideoADCountForToday());
        // the video closes the shop
        Assert.Equal("Home", GameRun.Top());
        // past the day's videoTimes no video shows and nothing is given
        Assert.DoesNotContain("[ads] rewarded video shown", Printed(WatchShopVideo));
        Assert.Equal(Reward, GameData.GetPlayerData().Coin);
    }

    [Fact]
    public void TheGamePagesVideoGivesAFreeHint()
    {
        Saved.VideosLeft(2);
        Saved.Progress(GameType.TANGRAM, 1, 2);
        LevelManager.playGame(GameType.TANGRAM, 1, 1);
        Host.Frames(30);
        // Single fails unless the game page has exactly one video button.
        UnityEngine.Object.FindObjectsOfType<VideoADButton>().Single().OnWatchVideoClick();
        Host.Frames(10);
        Assert.Equal("FreeHint", GameRun.Top());
        Host.Call("FreeHintView.OnBtnUseClicked", new string[0]);
        // a piece is in place, no coin spent, one video fewer today
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<PieceController>(), p => p.transform.position == p.getCorrectPos());
        Assert.Equal(0, GameData.GetPlayerData().Coin);
        Assert.Equal(1, GameData.GetVideoADCountForToday());
    }

    [Fact]
    public void LeavingTheShopWithoutBuyingOffersAVideoForCoins()
    {
        Saved.VideosLeft(2);
        Host.Call("HomeView.OnShopClicked", new string[0]);
        Host.Call("ShopView.OnBtnCloseClicked", new string[0]);
        Assert.Equal("VideoADPromoView", GameRun.Top());
        // Waits up to 120 frames for a video to be ready before watching.
        for (int i = 0; i < 120 && !AdsManager.Instance.isRewardVideoReady(); i++) Host.Frames(1);
        Host.Call("VideoADPromoView.WatchVideoAd", new string[0]);
        Host.Frames(30);
        Assert.Equal(Reward, GameData.GetPlayerData().Coin);
        Assert.Equal(1, GameData.GetVideoADCountForToday());
        Assert.Equal("Home", GameRun.Top());
    }

    [Fact]
    public void AnInterstitialShowsOnlyOnceTheRemoteLevelThresholdIsReached()
    {
        AdsManager.Instance.loadInterstitial();
        Host.Frames(5);
        int completed = GameData.GetAllCompletedLevels();
        // With the threshold two above the levels completed so far, showInterstitial refuses; one
        // above is enough.
        RemoteConfig.Instance.interstitial_level_show = completed + 2;
        Assert.DoesNotContain("[ads] interstitial shown", Printed(() => Assert.False(AdsManager.Instance.showInterstitial())));
        RemoteConfig.Instance.interstitial_level_show = completed + 1;
        LevelManager.currentlevelCompleteCount = 5;
        Assert.Contains("[ads] interstitial shown", Printed(() => Assert.True(AdsManager.Instance.showInterstitial())));
        // Showing resets the per-level count from 5 to 0 and stamps the show time, close to now.
        Assert.Equal(0, LevelManager.currentlevelCompleteCount);
        Assert.InRange(Util.GetCurrentTime() - AdsManager.Instance.lastInterstitialShowTime, 0, 2);
    }

    [Fact]
    public void TheResultsScreenShowsAnInterstitialAfterEnoughLevelsOrEnoughTime()
    {
        var server = MonoSingleton<ServerConfig>.Instance.ServerData;
        // Zero delay probability holds the ad until after Next; 1 below shows it while the results
        // are up.
        server.adsettings.insertDelayProbability = 0; // the ad comes after Next
        server.global.levelExp = 0; // a level-up would skip it
        RemoteConfig.Instance.interstitial_level_show = 0;
        // With a two-level interval and the last show stamped now, the first solve and Next show
        // nothing and the second shows the ad.
        RemoteConfig.Instance.interstitial_level_interval = 2;
        RemoteConfig.Instance.interstitial_time_interval = 600;
        AdsManager.Instance.lastInterstitialShowTime = Util.GetCurrentTime();
        LevelManager.currentlevelCompleteCount = 0;
        Saved.Progress(GameType.TANGRAM, 1, 1);
        LevelManager.playGame(GameType.TANGRAM, 1, 1);
        Host.Frames(30);
        // C# evaluates the operands of + from left to right, so the solve is captured before Next.
        Assert.DoesNotContain("[ads] interstitial shown", Printed(ShellTests.Solve) + Printed(Next));
        Assert.Contains("[ads] interstitial shown", Printed(ShellTests.Solve) + Printed(Next));
        // one level later, but long after the last interstitial; and now the ad comes early,
        // while the results show
        server.adsettings.insertDelayProbability = 1;
        LevelManager.playGame(GameType.TANGRAM, 1, 1);
        // Moving the last show back 600 meets the time interval after only one more level.
        AdsManager.Instance.lastInterstitialShowTime -= 600;
        Host.Frames(30);
        Assert.Contains("[ads] interstitial shown", Printed(ShellTests.Solve));
    }

    [Fact]
    public void ComingBackAfterALongPauseShowsAnInterstitial()
    {
        RemoteConfig.Instance.interstitial_level_show = 0;
        RemoteConfig.Instance.interstitial_pause_interval = 2;
        AdsManager.Instance.loadInterstitial();
        // Lets the quiet time after the earlier ad pass, so the pause alone decides.
        Host.Frames(100); // past the quiet time after an earlier ad
        // With an interval of 2, a 30-frame pause is too short and a 90-frame pause is long
        // enough.
        Assert.DoesNotContain("[ads] interstitial shown", Printed(() => Pause(30)));
        Assert.Contains("[ads] interstitial shown", Printed(() => Pause(90)));
    }

    /// <summary>
    /// Read afresh on each use from the server settings.
    /// </summary>
    static int Reward => MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward;

    static void Pause(int frames)
    {
        UnityEngine.EngineHost.SendToAll("OnApplicationPause", true);
        Host.Frames(frames);
        UnityEngine.EngineHost.SendToAll("OnApplicationPause", false);
        // Frames for the resume handling to run and show any ad.
        Host.Frames(30);
    }

    static void Next()
    {
        GameRun.View<LevelSettleMentView>().OnBtnNextClicked();
        Host.Frames(30);
    }

    static void Buy(string product)
    {
        Host.Call("HomeView.OnShopClicked", new string[0]);
        // The first shop item that carries the product; First throws if the shop has none.
        UnityEngine.Object.FindObjectsOfType<ShopItem>().First(i => i.HasProduct(product)).OnBuyClick();
        Host.Frames(60);
    }

    static void WatchShopVideo()
    {
        Host.Call("HomeView.OnShopClicked", new string[0]);
        for (int i = 0; i < 120 && !AdsManager.Instance.isRewardVideoReady(); i++) Host.Frames(1);
        GameRun.View<ShopView>().videoItem.GetComponent<VideoADButton>().OnWatchVideoClick();
        Host.Frames(60);
    }

    // What the game and the stand-ins printed while the action ran (the ad stand-in prints what it shows).
    static string Printed(Action action)
    {
        // Output is redirected and restored in finally, even when an assert inside the action
        // throws; the extra frames count as part of the action.
        var was = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
            Host.Frames(5);
        }
        finally
        {
            Console.SetOut(was);
        }
        return printed.ToString();
    }
}
