/*
 * Opens the settings screen from Home through the host's call interface and presses its switches
 * and buttons by calling the view's handlers. Each test then checks the game state and what the
 * screen shows when it is opened again. Log swaps Console.Out during an action so that tests can
 * read what the notification and share code print. AssertValidPng walks a PNG's chunks, gathers
 * the image data and inflates it, then checks the row bytes match the header's size, so a written
 * share image is checked for structure and not just for being there.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The settings screen's switches and its invite-friends share, pressed as the player would.
public class SettingsTests
{
    static SettingView OpenSettings()
    {
        // Each test starts here, so each begins from Home with Setting on top.
        GameRun.Home();
        Host.Call("HomeView.OnSettingClicked", new string[0]);
        Assert.Equal("Setting", GameRun.Top());
        return GameRun.View<SettingView>();
    }

    static void Close()
    {
        Host.Call("SettingView.OnBtnBackClicked", new string[0]);
        Assert.Equal("Home", GameRun.Top());
    }

    static T Field<T>(Component view, string name) where T : Component
    {
        // Looks up a child by path under the view; a missing name makes GetComponent fail on null
        // and the test fails.
        return view.transform.Find(name).GetComponent<T>();
    }

    // What the game writes to the log while the action runs.
    static string Log(Action action)
    {
        // Console.Out is put back in finally, so a failing action does not leave output captured.
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    // A PNG: its signature, a header with a size, image data that inflates to the rows of that
    // size, and an end.
    static void AssertValidPng(byte[] png)
    {
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8).ToArray());
        // Reads a big-endian 32-bit value, the byte order PNG uses for lengths and sizes.
        Func<int, int> int32 = at => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
        Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
        // Width and height follow the IHDR type at bytes 16 and 20; byte 24 is the bit depth and
        // byte 25 the colour type (2 is RGB with 3 channels, 6 is RGBA with 4, and anything else
        // is counted as one channel).
        int width = int32(16), height = int32(20), channels = png[25] == 2 ? 3 : png[25] == 6 ? 4 : 1;
        Assert.True(width > 0 && height > 0 && png[24] == 8);
        var data = new MemoryStream();
        int at = 8;
        // A chunk is 4 length bytes, 4 type bytes, its data and a 4-byte CRC, so the next one
        // starts 12 + length further on; the loop stops after IEND.
        for (string type = ""; type != "IEND"; at += 12 + int32(at))
        {
            type = System.Text.Encoding.ASCII.GetString(png, at + 4, 4);
            if (type == "IDAT") data.Write(png, at + 8, int32(at));
        }
        // Ending exactly at the file length means no chunk overran and nothing trails IEND.
        Assert.Equal(png.Length, at);
        data.Position = 0;
        var rows = new MemoryStream();
        new System.IO.Compression.ZLibStream(data, System.IO.Compression.CompressionMode.Decompress).CopyTo(rows);
        // Each row is one filter byte and width * channels bytes; a 2x1 RGB image inflates to 1 *
        // (1 + 6) = 7 bytes.
        Assert.Equal(height * (1 + width * channels), rows.Length);
    }

    [Fact]
    public void SoundSwitchMutesAndTheScreenShowsItWhenOpenedAgain()
    {
        var view = OpenSettings();
        Assert.False(AudioManager.IsMuted);
        try
        {
            // Switching sound off mutes at once, and the toggle must show off when the screen is
            // reopened.
            view.OnSoundToggleChanged(false);
            Assert.True(AudioManager.IsMuted);
            Close();
            view = OpenSettings();
            Assert.False(Field<Toggle>(view, "toggleSound").isOn);
            view.OnSoundToggleChanged(true);
            Assert.False(AudioManager.IsMuted);
        }
        finally
        {
            // Mute is reset even on failure, so other tests start with sound on.
            AudioManager.IsMuted = false;
        }
        Close();
    }

    [Fact]
    public void NightModeSwitchRecoloursTheSkinnedCamera()
    {
        var view = OpenSettings();
        // a camera skinned the way a scene's camera is: day and night backgrounds under one key
        var go = new GameObject("SkinnedCamera");
        // The object is inactive while its components are added, so colorKey is set before
        // SkinCameraColor starts; activating it then applies the colour.
        go.SetActive(false);
        go.AddComponent<Camera>();
        go.AddComponent<SkinCameraColor>().colorKey = "BIG_BG";
        go.SetActive(true);
        var camera = go.GetComponent<Camera>();
        // Night mode is on at this point, so the camera starts with the night colour for the key.
        Assert.True(SkinManager.isNightMode());
        Assert.True(Field<Toggle>(view, "toggleNightMode").isOn);
        Assert.Equal(SkinCameraColor.nightColors["BIG_BG"], camera.backgroundColor);

        try
        {
            view.OnNightModeToggleChanged(false);
            Assert.False(SkinManager.isNightMode());
            Assert.Equal(SkinCameraColor.normalColors["BIG_BG"], camera.backgroundColor);
            view.OnNightModeToggleChanged(true);
            Assert.Equal(SkinCameraColor.nightColors["BIG_BG"], camera.backgroundColor);
        }
        finally
        {
            // Night mode is switched back on and the test camera destroyed whatever the outcome.
            MonoSingleton<SkinManager>.Instance.changeNightMode(true);
            UnityEngine.Object.Destroy(go);
        }
        Close();
    }

    [Fact]
    public void ChoosingALanguageChangesTheTexts()
    {
        var view = OpenSettings();
        var label = Field<Text>(view, "txtLanguageType");
        Assert.Equal("English", label.text);
        // a localised text elsewhere on screen follows the language too
        var other = new GameObject("Localised");
        other.AddComponent<Text>();
        // MultiText fills the Text from its key in the current language.
        other.AddComponent<MultiText>().SetKey("str_Continue");
        Assert.Equal("Continue", other.GetComponent<Text>().text);

        try
        {
            view.OnBtnLanguageClicked();
            Host.Frames(10);
            Assert.Equal("LanguageSetting", GameRun.Top());
            var list = GameRun.View<LanguageSettingView>();
            // The language list has one entry per language, and each entry is named by its
            // language code.
            var zh = list.content.Cast<Transform>().Single(t => t.name == "zh");
            Assert.Equal("中文", zh.Find("Text").GetComponent<Text>().text);
            // Clicking the entry applies zh and returns to Setting; both the label and the other
            // localised text must change.
            zh.GetComponent<Button>().onClick.Invoke();
            Host.Frames(30);
            Assert.Equal("Setting", GameRun.Top());
            Assert.Equal("中文", label.text);
            Assert.Equal("继续", other.GetComponent<Text>().text);
        }
        finally
        {
            // English is restored in finally; the checks after it show the texts switch back.
            MonoSingleton<LanguagesManager>.Instance.SetLanguage(enLanguage.en);
        }
        Assert.Equal("English", label.text);
        Assert.Equal("Continue", other.GetComponent<Text>().text);
        UnityEngine.Object.Destroy(other);
        Close();
    }

    [Fact]
    public void NotificationSwitchCancelsAndSchedulesTheDailyReminder()
    {
        var view = OpenSettings();
        Assert.True(Field<Toggle>(view, "toggleNotification").isOn);
        // Turning notifications off logs that reminder #1 is cancelled and stores false under the
        // switch key.
        string off = Log(() => view.OnNotificationToggleChanged(false));
        Assert.Contains("[notification] #1 cancelled", off);
        Assert.False(HPrefs.GetValue("PUZZLEBOX_NOTIFICATION_SWITCH", true));

        string on = Log(() => view.OnNotificationToggleChanged(true));
        // Tomorrow's date comes from local time, and the reminder's log line must carry it.
        string tomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
        Assert.Contains("[notification] #1 at " + tomorrow, on);
        Assert.Contains("Daily puzzle", on);
        Assert.True(HPrefs.GetValue("PUZZLEBOX_NOTIFICATION_SWITCH", false));
        Close();
    }

    [Fact]
    public void SharingWritesAValidImage()
    {
        // from the settings: the share picture
        var view = OpenSettings();
        string path = Path.Combine(Application.persistentDataPath, "share.png");
        File.Delete(path);
        // The log must name the share text and the path the image was written to; the file was
        // deleted first, so what is read was written by this press.
        string log = Log(() => view.OnBtnInviteFriendClicked());
        Assert.Contains("[share] text=" + MultiUtils.GetString("str_Ihavesolveda"), log);
        Assert.Contains("&f=3 image=" + path, log);
        AssertValidPng(File.ReadAllBytes(path));
        Close();

        // from a level's results (its share button): the card with the game and level on it, captured
        TangramTests.Play(0);
        string card = Path.Combine(Application.persistentDataPath, "levelsettlement_share.png");
        File.Delete(card);
        log = Log(() =>
        {
            ShareManager.ShareLevelSettleMent(false);
            Assert.Equal("Tangram", GameObject.Find("Canvas/Image/txtGameName").GetComponent<Text>().text);
            // Five frames let the capture write the card file before the log is read.
            Host.Frames(5);
        });
        Assert.Contains("&f=1 image=" + card, log);
        AssertValidPng(File.ReadAllBytes(card));
        // Returns Home so later tests do not start on the results screen.
        GameRun.Home();
    }
}
