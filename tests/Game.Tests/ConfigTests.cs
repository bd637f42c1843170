/*
 * Checks GameConfig's catalogue rules by swapping the game's singleton for a fresh GameConfig
 * built from catalogues made here, running the assertions, then putting the game's own instance
 * back. Catalogue makes one ResponseGameInfo for each (type, sections) pair. Section gives each
 * section an English name and a URL whose last segment names its cache file. The decoding test
 * encrypts a text with Blowfish in CBC mode under the tests' key and IV and writes it as Base64 to
 * the cache path derived from the section URL; the last test runs the host program in a separate
 * process over a data folder of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Pelvavik;
using Xunit;

// The catalogue rules of GameConfig, on catalogues of the tests' own.
public class ConfigTests
{
    /// <summary>
    /// Key and Iv go to Initialize and are also used to encrypt the test section file, so the two
    /// uses must agree; Blowfish CBC needs an 8-byte IV, and Iv has 8 ASCII characters.
    /// </summary>
    const string Key = "rules.test.key";
    const string Iv = "testIV01";

    static ResponseSection Section(int id, int count, string name = "s", string file = null)
    {
        // With no file name, the URL ends in none.txt, which these tests never write.
        var section = new ResponseSection { Id = id, Count = count, Url = "http://www.puzzle-service.example/sections/" + (file ?? "none.txt") };
        section.Names["en"] = name;
        return section;
    }

    static ResponseGames Catalogue(int version, params (string type, ResponseSection[] sections)[] games)
    {
        var catalogue = new ResponseGames { Version = version };
        foreach (var g in games)
        {
            catalogue.games.Add(new ResponseGameInfo { GameType = g.type, Name = g.type, Sections = g.sections.ToList() });
        }
        return catalogue;
    }

    // GameConfig is the game's one singleton and keeps its game list for good once asked:
    // a fresh GameConfig holds the test's catalogues meanwhile and the game's own comes back after.
    static void WithCatalogues(ResponseGames bundled, ResponseGames cached, Action test)
    {
        GameRun.Home();
        // The singleton's backing field is private and static, so it is reached by reflection. The
        // game's instance is read first so that finally can put it back even when the test throws.
        FieldInfo field = typeof(Singleton<GameConfig>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        object game = field.GetValue(null);
        var config = new GameConfig();
        // Initialize gets both catalogues so it can choose between them; cached may be null.
        config.Initialize(bundled, cached, Iv, Key);
        field.SetValue(null, config);
        try
        {
            test();
        }
        finally
        {
            field.SetValue(null, game);
        }
    }

    /// <summary>
    /// A cached catalogue wins only with a strictly higher version: bundled 1 against cached 2
    /// gives cached. Equal versions, a lower cached version, or no cached catalogue (-1 here
    /// becomes null) give bundled.
    /// </summary>
    [Theory]
    [InlineData(1, 2, "cached")]
    [InlineData(2, 1, "bundled")]
    [InlineData(2, 2, "bundled")]
    [InlineData(2, -1, "bundled")]
    public void TheHigherCatalogueVersionWinsAndTheBundledOneOnATie(int bundledVersion, int cachedVersion, string winner)
    {
        var bundled = Catalogue(bundledVersion, ("TANGRAM", new[] { Section(1, 3, "bundled") }));
        var cached = cachedVersion < 0 ? null : Catalogue(cachedVersion, ("TANGRAM", new[] { Section(1, 3, "cached") }));
        // The section's English name shows which catalogue was used.
        WithCatalogues(bundled, cached, () => Assert.Equal(winner, GameConfig.GetSection(GameType.TANGRAM, 1).GetEnName()));
    }

    [Fact]
    public void ModesSwitchedOffOrUnknownAreLeftOutOfTheCatalogue()
    {
        // The bundled switches have Tangram and Blocks on and Flow off; "PIXEL" is no mode at all.
        var catalogue = Catalogue(1,
            ("FLOW", new[] { Section(1, 5) }),
            ("TANGRAM", new[] { Section(1, 3) }),
            ("PIXEL", new[] { Section(1, 4) }),
            ("BLOCKS", new[] { Section(1, 2) }));
        WithCatalogues(catalogue, null, () =>
        {
            // Order follows the catalogue, so TANGRAM comes before BLOCKS.
            Assert.Equal(new[] { GameType.TANGRAM, GameType.BLOCKS }, GameConfig.GetGames().Select(g => g.EGameType));
            Assert.False(GameConfig.HasGame(GameType.FLOW));
            // Queries on a mode that was left out give zero counts and the UNKNOWN display name
            // rather than failing.
            Assert.Equal(0, GameConfig.GetLevelsCount(GameType.FLOW));
            Assert.Equal(0, GameConfig.GetSectionsCount(GameType.FLOW));
            Assert.Equal("UNKNOWN", GameConfig.GetLocalDisplayName(GameType.FLOW));
        });

        // A section named only in the player's language takes that name.
        var languages = MonoSingleton<LanguagesManager>.Instance;
        // The current language is saved so that finally can restore it for later tests.
        enLanguage language = languages.GetLanguageType(languages.LanguageType);
        languages.SetLanguage(enLanguage.zh);
        try
        {
            var section = new ResponseSection();
            section.Names["zh"] = "关卡";
            // The section has no en entry, so its name comes from the zh entry, the current
            // language.
            Assert.Equal("关卡", section.Name);
        }
        finally
        {
            languages.SetLanguage(language);
        }
    }

    [Fact]
    public void LastSectionLastLevelAndNextSectionFollowTheCatalogueOrderNotTheIds()
    {
        // Ids are out of order (3, 1, 7) and hold 2, 4 and 3 levels.
        var catalogue = Catalogue(1, ("TANGRAM", new[] { Section(3, 2), Section(1, 4), Section(7, 3) }));
        WithCatalogues(catalogue, null, () =>
        {
            Assert.Equal(3, GameConfig.GetFirstSection(GameType.TANGRAM).Id);
            // The next section follows list position, 3 then 1 then 7, and -1 comes after the
            // last.
            Assert.Equal(1, GameConfig.GetNextSectionId(GameType.TANGRAM, 3));
            Assert.Equal(7, GameConfig.GetNextSectionId(GameType.TANGRAM, 1));
            Assert.Equal(-1, GameConfig.GetNextSectionId(GameType.TANGRAM, 7));
            Assert.True(GameConfig.IsLastSection(GameType.TANGRAM, 7));
            Assert.False(GameConfig.IsLastSection(GameType.TANGRAM, 3));
            // Level ids count from 0 within a section.
            Assert.True(GameConfig.IsLastLevelInSection(GameType.TANGRAM, 1, 3));
            Assert.False(GameConfig.IsLastLevelInSection(GameType.TANGRAM, 1, 2));
            // Section 3 holds 2 levels, so level 1 is its last.
            Assert.True(GameConfig.IsLastLevelInSection(GameType.TANGRAM, 3, 1));
            // 9 is 2 + 4 + 3 across all sections; the second overload counts one section.
            Assert.Equal(9, GameConfig.GetLevelsCount(GameType.TANGRAM));
            Assert.Equal(4, GameConfig.GetLevelsCount(GameType.TANGRAM, 1));
        });
    }

    [Fact]
    public void SectionTextIsDecodedFromBase64BlowfishWithTheZeroPaddingStripped()
    {
        // 21 bytes of UTF-8, so the last cipher block carries 3 zero bytes of padding.
        string text = "{\"list\":[\"关卡\",1]}";
        byte[] plain = Encoding.UTF8.GetBytes(text);
        // Rounds up to Blowfish's 8-byte block: (21 + 7) / 8 * 8 = 24. The new array is
        // zero-filled, so the 3 tail bytes are the padding.
        byte[] padded = new byte[(plain.Length + 7) / 8 * 8];
        Array.Copy(plain, padded, plain.Length);
        var cipher = new CbcBlockCipher(new BlowfishEngine());
        cipher.Init(true, new ParametersWithIV(new KeyParameter(Encoding.ASCII.GetBytes(Key)), Encoding.ASCII.GetBytes(Iv)));
        byte[] encoded = new byte[padded.Length];
        // Blocks go through one at a time; in CBC each one chains on the previous cipher block.
        for (int i = 0; i < padded.Length; i += 8)
        {
            cipher.ProcessBlock(padded, i, encoded, i);
        }

        // A downloaded section file sits in the data folder's cache under its URL's file name.
        string file = "rules_test_" + Guid.NewGuid().ToString("N") + ".txt";
        var catalogue = Catalogue(1, ("TANGRAM", new[] { Section(1, 1, "s", file) }));
        WithCatalogues(catalogue, null, () =>
        {
            // The path is derived from the section URL through the same helper, so the file lands
            // where GetSectionStr reads.
            string path = PathHelper.GetCacheFullNameFromUrl(GameConfig.GetSection(GameType.TANGRAM, 1).Url);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, Convert.ToBase64String(encoded));
            try
            {
                // Equality with the original text shows the trailing zero bytes were stripped
                // after decryption.
                Assert.Equal(text, GameConfig.GetSectionStr(GameType.TANGRAM, 1));
            }
            finally
            {
                File.Delete(path);
            }
        });

        // The bundled section files decode with the game's own key into level lists.
        string bundled = GameConfig.GetSectionStr(GameType.BLOCKS, 1);
        Assert.StartsWith("{\"list\":[", bundled);
        Assert.EndsWith("}", bundled);

        // A cache file that does not decode gives way to the bundled one.
        string broken = PathHelper.GetCacheFullNameFromUrl(GameConfig.GetSection(GameType.BLOCKS, 1).Url);
        // This text is not valid Base64, so decoding the cache fails.
        File.WriteAllText(broken, "not base64");
        try
        {
            Assert.Equal(bundled, GameConfig.GetSectionStr(GameType.BLOCKS, 1));
        }
        finally
        {
            File.Delete(broken);
        }
    }

    [Fact]
    public void OfflineTheNewerBundledCatalogueWinsOverAnOlderCachedOne()
    {
        // A data folder of its own, so the separate process starts with only the catalogue written
        // here.
        string data = Path.Combine(Path.GetTempPath(), "game-oldcache-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(data, "Data"));
        // The cached catalogue has version 0 and one section of one level; a total of 9 levels in
        // the output means the bundled Tangram catalogue was used.
        var old = Catalogue(0, ("TANGRAM", new[] { Section(1, 1, "Old", "tangram_1.txt") }));
        old.games[0].Names = new Dictionary<string, string> { { "en", "Tangram" } };
        File.WriteAllBytes(Path.Combine(data, "Data", "pb_game.data"), ProtobufHelper.SerializeObject(old));
        // Offline, so no downloaded catalogue can take part; the show command prints each mode's
        // progress.
        string output = GameRun.Program(data, true, "show");
        Assert.Contains("TANGRAM/levelProgressDes: 0/9", output);
    }
}
