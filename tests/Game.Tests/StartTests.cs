/*
 * Tests the game's start and what it stores by running it in two ways: GameRun.Program starts a
 * separate run over a given data folder and returns the text its commands print, and GameRun.Home
 * works on the shared run whose data lives at GameRun.DataPath. Each Program test makes its own
 * empty folder and deletes it once its asserts pass. The second argument to Program is true for
 * the offline runs and false for those that reach the server. Tests on the shared run put back
 * what they change in finally blocks: ConfigVersion's static flag, the version cache and the prefs
 * keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start: the patch from the server stand-in or the bundled data offline, and what a restart
// finds again; then the config version and the prefs store that they rest on.
public class StartTests
{
    static string NewDataFolder()
    {
        // The GUID in "N" form is 32 hex digits with no hyphens, so each call names a fresh folder
        // with no files from an earlier run.
        return Path.Combine(Path.GetTempPath(), "game-start-" + Guid.NewGuid().ToString("N"));
    }

    [Fact]
    public void StartsToHomeWithTheBundledCatalogueWhenOffline()
    {
        string data = NewDataFolder();
        string output = GameRun.Program(data, true, "show");
        Assert.Contains("scene: Home", output);
        // Offline, the bundled catalogue lists 3 sections, and no file for section 3 is written
        // into Data.
        Assert.Contains("TANGRAM/levelProgressDes: 0/9", output);
        Assert.Contains("TANGRAM/sectionDes: 0 / 3", output);
        Assert.False(File.Exists(Path.Combine(data, "Data", "tangram_3.txt")));
        Directory.Delete(data, true);
    }

    [Fact]
    public void StartWithTheServerDownloadsTheNewSectionWhichThenPlays()
    {
        // The shared run started online, so its patch has already fetched section 3's file, and
        // the catalogue holds sections 1 to 4.
        GameRun.Home();
        // the dispatcher that the patch's callbacks ran through is there
        Assert.True(UnityMainThreadDispatcher.Exists());
        Assert.True(File.Exists(Path.Combine(GameRun.DataPath, "Data", "tangram_3.txt")));
        Assert.Equal(new[] { 1, 2, 3, 4 }, GameConfig.GetSections(GameType.TANGRAM).Select(s => s.Id));

        // the section list, as Home opens it for a player with levels done, and a tap on the new section
        LevelManager.gameType = GameType.TANGRAM;
        Singleton<ContextManager>.Instance.Push(new SectionSelectContext());
        Host.Frames(30);
        // Section 3's progress is read before the tap, so that the last assert holds whatever
        // earlier tests played there.
        int done = LevelManager.getProgress(3);
        // The button's name is the section id, and the true argument also finds inactive buttons;
        // Single fails on none or on two.
        var item = GameRun.View<SectionSelectView>().GetComponentsInChildren<Button>(true).Single(b => b.name == "3");
        Assert.Equal("More shapes", item.transform.Find("name").GetComponent<Text>().text);
        item.onClick.Invoke();
        Host.Frames(60);
        Assert.Equal("Game", GameRun.Top());
        Assert.Equal(3, LevelManager.currentSection);

        // Only objects named "Piece…" are dragged, so obstacles and other piece objects are left
        // alone.
        var pieces = UnityEngine.Object.FindObjectsOfType<PieceController>().Where(p => p.name.StartsWith("Piece")).ToList();
        Assert.NotEmpty(pieces);
        foreach (var piece in pieces)
        {
            Vector3 fit = piece.getCorrectPos();
            Host.Drag(piece.name, fit.x, fit.y);
        }
        Host.Frames(60);
        Assert.Equal("LevelSettlement", GameRun.Top());
        // Placing every piece at its correct position solves the level, which adds exactly one to
        // section 3's progress.
        Assert.Equal(done + 1, LevelManager.getProgress(3));
    }

    [Fact]
    public void AStartThatHoldsTheServersVersionsIsToldNoUpdateAndKeepsItsCatalogue()
    {
        string data = NewDataFolder();
        // This first online start writes the catalogue and the settings into the folder's Data
        // directory.
        GameRun.Program(data, false);
        string catalogue = Path.Combine(data, "Data", "pb_game.data");
        // the first start sent the bundled settings version and was given the server's settings
        string settings = Path.Combine(data, "Data", "pb_data.data");
        // Both files are set back to one fixed past time. If the second start rewrote either one,
        // its write time would change and the asserts after it would fail.
        var old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(catalogue, old);
        File.SetLastWriteTimeUtc(settings, old);
        // The call prints the patch state. "Success" together with "0 / 4" shows that the cached
        // four-section catalogue was kept.
        string output = GameRun.Program(data, false, "call PatchManager.get_EnPatchState", "show");
        Assert.Contains("Success", output);
        Assert.Contains("TANGRAM/sectionDes: 0 / 4", output);
        Assert.Equal(old, File.GetLastWriteTimeUtc(catalogue));
        Assert.Equal(old, File.GetLastWriteTimeUtc(settings));
        Directory.Delete(data, true);
    }

    [Fact]
    public void AServerThatNeverAnswersLeavesTheLaunchToItsTimeOutWithTheBundledData()
    {
        // the system accepts the connections (into the backlog); nothing answers them
        var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        silent.Start();
        string data = NewDataFolder();
        string address = "http://" + silent.LocalEndpoint;
        // The address replaces the server's, and the 60 frames leave room for the launch to reach
        // its time out.
        string output = GameRun.Program(data, false, address, new[] { "frames 60", "call PatchManager.get_PatchReason", "show" });
        silent.Stop();
        // The lines are trimmed so that the reason must match one whole printed line.
        Assert.Contains(PatchManager.ErrorTimeout1, output.Split('\n').Select(l => l.Trim()));
        Assert.Contains("scene: Home", output);
        Assert.Contains("TANGRAM/sectionDes: 0 / 3", output);
        Directory.Delete(data, true);

        // a slow server, with three new section files that come 2 s apart: the launch waits for
        // them all, as each comes within 4 s of the one before
        string served = Path.Combine(AppContext.BaseDirectory, "GameServer", "data");
        // The catalogue is read from the served data folder under the test output and then edited
        // in memory before it is served.
        var config = JObject.Parse(File.ReadAllText(Path.Combine(served, "gameconfig.json")));
        var sections = (JArray)config["data"]["games"][0]["sections"];
        foreach (int id in new[] { 5, 6 })
        {
            // Sections 5 and 6 are copies of the third entry with their own ids and a
            // tangram_<id>.txt url, so the catalogue lists 6 sections.
            var section = (JObject)sections[2].DeepClone();
            section["id"] = id;
            section["url"] = "http://www.puzzle-service.example/sections/tangram_" + id + ".txt";
            sections.Add(section);
        }
        // Each delay counts from the arrival of that file's request. Any other name, such as
        // gameconfig, falls to GetValueOrDefault's 0 and is answered at once.
        var delays = new Dictionary<string, int> { { "tangram_3.txt", 2000 }, { "tangram_5.txt", 4000 }, { "tangram_6.txt", 6000 } };
        var slow = new HttpListener();
        // The port that the silent listener freed is bound again here, so the same address now
        // answers slowly.
        slow.Prefixes.Add(address + "/");
        slow.Start();
        Task.Run(async () =>
        {
            while (slow.IsListening)
            {
                var ctx = await slow.GetContextAsync();
                string name = Path.GetFileName(ctx.Request.Url.AbsolutePath);
                // Each request is answered on its own task, so a delay never holds up the accept
                // loop and the delays overlap rather than add.
                _ = Task.Run(async () =>
                {
                    await Task.Delay(delays.GetValueOrDefault(name));
                    // Only "gameconfig" and "settings_v3" get their own bodies. Every other name,
                    // including all three section files, is answered with section 3's file.
                    byte[] body = name == "gameconfig" ? Encoding.UTF8.GetBytes(config.ToString())
                        : File.ReadAllBytes(name == "settings_v3" ? Path.Combine(served, "settings_v3.json") : Path.Combine(served, "sections", "tangram_3.txt"));
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                });
            }
        });
        data = NewDataFolder();
        // 240 frames give the run room to wait out the 6 s answer.
        output = GameRun.Program(data, false, address, new[] { "frames 240", "call PatchManager.get_EnPatchState", "show" });
        slow.Close();
        Assert.Contains("Success", output.Split('\n').Select(l => l.Trim()));
        Assert.Contains("TANGRAM/sectionDes: 0 / 6", output);
        Directory.Delete(data, true);
    }

    [Fact]
    public void PatchProgressCountsTheDownloadedFiles()
    {
        GameRun.Home();
        string cached = Path.Combine(GameRun.DataPath, "Data", "tangram_3.txt");
        // Deleting the section file and the version cache makes the next patch fetch them again.
        File.Delete(cached);
        // and the catalogue's version, so that the server sends the catalogue again
        File.Delete(Path.Combine(GameRun.DataPath, "Data", "configversion.data"));
        // a fresh patch run, with a launcher screen to show its progress (its own start is not run)
        UnityEngine.Object.Destroy(PatchManager.Instance.gameObject);
        // Unity destroys objects at the end of a frame, so one frame passes before
        // PatchManager.Instance is used again.
        Host.Frames(1);
        var go = new GameObject("Launcher");
        var launcher = go.AddComponent<LauncherView>();
        launcher.enabled = false;
        launcher.progressText = go.AddComponent<Text>();
        launcher.progressSlider = go.AddComponent<Slider>();
        string shown = null;
        // The callback copies the progress text at completion. The loop stops as soon as that is
        // set, or after 150 frames.
        PatchManager.Instance.Initialize((res, cache) => shown = launcher.progressText.text, false);
        for (int i = 0; i < 150 && shown == null; i++) Host.Frames(1);
        UnityEngine.Object.Destroy(go);
        Host.Frames(1);

        Assert.Equal(enPatchState.Success, PatchManager.EnPatchState);
        // The text read at completion is "1/1", one file of one.
        Assert.Equal("1/1", shown);
        Assert.True(File.Exists(cached));
    }

    [Fact]
    public void ProgressCoinsAndSettingsAreThereAgainAfterARestart()
    {
        // The first run changes the settings and plays three Tangram levels. The second run starts
        // in the same folder and must find all of it again.
        string data = NewDataFolder();
        // settings changed, then the first three Tangram levels played: a level-up with its coins
        GameRun.Program(data, true,
            "call HomeView.OnSettingClicked",
            "call SettingView.OnSoundToggleChanged False",
            "call SettingView.OnNightModeToggleChanged False",
            "call SettingView.OnBtnLanguageClicked",
            "call LanguageSettingView.OnLanguageClicked zh",
            "call SettingView.OnBtnBackClicked",
            "call HomeView.OnGameClicked TANGRAM",
            "drag Piece0 1.5 2.5", "drag Piece1 1.5 2.5",
            "call LevelSettleMentView.OnBtnNextClicked",
            "drag Piece0 1.5 2.5", "drag Piece1 -1.5 2.5", "drag Piece2 1.5 2.5",
            "call LevelSettleMentView.OnBtnNextClicked",
            "drag Piece0 -1.5 2.5", "drag Piece1 1.5 2.5",
            "frames 60");

        // the next start: the Blocks level opens at player level 2 and its results show the coins
        string output = GameRun.Program(data, true,
            "show",
            "call AudioManager.get_IsMuted",
            "call SkinManager.isNightMode",
            "call HomeView.OnGameClicked BLOCKS",
            "drag Piece3 0 3.17", "drag Piece2 1.17 -1.5", "drag Piece1 -1.17 -1.5",
            "frames 60",
            "show");
        // The output is split into trimmed lines so that each assert matches a whole line.
        var lines = output.Split('\n').Select(l => l.Trim()).ToList();
        Assert.Contains("TANGRAM/levelProgressDes: 3/9", lines);
        Assert.Contains("TANGRAM/sectionDes: 1 / 3", lines);
        // muted, night mode off, the language chosen
        int home = lines.FindIndex(l => l.StartsWith("BLOCKS/levelProgressDes"));
        Assert.Equal(new[] { "True", "False" }, lines.Skip(home + 1).Take(2));
        Assert.Contains("GameView/txtLevel: 第1关", lines);
        Assert.Contains("LevelSettleMentView/txtPlayerLevel: 2", lines);
        Assert.Contains("LevelSettleMentView/textGold: 50", lines);
        Directory.Delete(data, true);
    }

    static void SetBundledVersionChecked(bool value)
    {
        // The private static _isInitialized flag is set through reflection. False makes the next
        // Initialize compare the bundled version with the cache again.
        typeof(ConfigVersion).GetField("_isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    [Fact]
    public void ConfigVersionReadsItsTextAndDropsTheCacheWhenTheBundledOneIsNewer()
    {
        GameRun.Home();
        string cache = Path.Combine(GameRun.DataPath, "Data", "configversion.data");
        string kept = File.ReadAllText(cache);
        try
        {
            // "12||7" reads as (12, 7), while Save writes a single bar. A part that is not a
            // number, as in "twelve|7", gives null.
            File.WriteAllText(cache, "12||7");
            var cv = ConfigVersion.GetConfigVersion();
            Assert.Equal((12, 7), (cv.GameConfigVersion, cv.ServerConfigVersion));
            cv.ServerConfigVersion = 8;
            cv.Save();
            Assert.Equal("12|8", File.ReadAllText(cache));
            Assert.Equal(cv, ConfigVersion.GetConfigVersion());
            File.WriteAllText(cache, "twelve|7");
            Assert.Null(ConfigVersion.GetConfigVersion());

            // without a cache the bundled version is read
            File.Delete(cache);
            var bundled = ConfigVersion.GetConfigVersion();
            Assert.True(bundled.GameConfigVersion > 0);
            int g = bundled.GameConfigVersion, s = bundled.ServerConfigVersion;
            // the cache goes when the bundled version is newer in either number
            foreach (var (game, server, dropped) in new[] { (g - 1, s + 5, true), (g + 5, s - 1, true), (g, s, false), (g + 1, s + 1, false) })
            {
                File.WriteAllText(cache, game + "|" + server);
                SetBundledVersionChecked(false);
                ConfigVersion.Initialize();
                Assert.Equal(!dropped, File.Exists(cache));
            }
        }
        finally
        {
            // The flag and the original cache text are put back so that later tests on the shared
            // run see the state they expect.
            SetBundledVersionChecked(true);
            File.WriteAllText(cache, kept);
        }
    }

    [Fact]
    public void HPrefsGivesBackEachKindOfValueTheGameStores()
    {
        GameRun.Home();
        var keys = new List<string>();
        // Each key is recorded as it is used, so the finally block can delete every test key.
        // Distinct removes keys recorded more than once.
        Func<string, string> key = name => { keys.Add("TEST_" + name); return "TEST_" + name; };
        try
        {
            // absent: the default given
            Assert.True(HPrefs.GetValue(key("absent"), true));
            Assert.Null(HPrefs.GetValue<List<string>>(key("absent")));
            Assert.False(HPrefs.HasKey(key("absent")));

            HPrefs.SetValue(key("bool"), false);
            Assert.False(HPrefs.GetValue(key("bool"), true));
            HPrefs.SetValue(key("int"), -3);
            Assert.Equal(-3, HPrefs.GetValue(key("int"), 0));
            HPrefs.SetValue(key("day"), DateTime.Today);
            Assert.Equal(DateTime.Today, HPrefs.GetValue(key("day"), DateTime.MinValue));
            HPrefs.SetValue(key("list"), new List<string> { "TANGRAM", "BLOCKS" });
            Assert.Equal(new[] { "TANGRAM", "BLOCKS" }, HPrefs.GetValue<List<string>>(key("list")));

            // a string is kept as it is, even when it reads as JSON
            HPrefs.SetValue(key("text"), "[\"a\"]");
            Assert.Equal("[\"a\"]", HPrefs.GetValue<string>(key("text")));
            // PlayerPrefs holds the very same text, so a string is stored as it is and not wrapped
            // as JSON.
            Assert.Equal("[\"a\"]", PlayerPrefs.GetString(key("text")));

            // a record saved as its JSON text (the levels entered) reads back as the object
            var entered = new Dictionary<GameType, List<GameEnterLevelRecordData.EnterLevelRecord>>
            {
                { GameType.BLOCKS, new List<GameEnterLevelRecordData.EnterLevelRecord> { new GameEnterLevelRecordData.EnterLevelRecord { sectionId = 2, levelCount = 3 } } },
            };
            // The dictionary is stored as JSON text, yet the typed read turns it back into the
            // object.
            HPrefs.SetValue(key("entered"), JsonHelper.SerializeObject(entered));
            var back = HPrefs.GetValue<Dictionary<GameType, List<GameEnterLevelRecordData.EnterLevelRecord>>>(key("entered"));
            Assert.Equal(3, back[GameType.BLOCKS].Single(r => r.sectionId == 2).levelCount);

            // the player, whose numbers have private setters
            var player = GameData.GetPlayerData();
            HPrefs.SetValue(key("player"), player);
            var copy = HPrefs.GetValue<PlayerData>(key("player"));
            // The three numbers survive a round trip even though their setters are private.
            Assert.Equal((player.Level, player.Exp, player.Coin), (copy.Level, copy.Exp, copy.Coin));
        }
        finally
        {
            foreach (var k in keys.Distinct()) PlayerPrefs.DeleteKey(k);
        }
    }
}
