/*
 * Holds app-wide constants: store, share and Facebook links, scene and layer names, timing
 * intervals in seconds, and lookup tables that map game types, reward keys, list positions and
 * section names to sprite names and colors.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelvavik;

//本地化全局属性
public class LocalGlobalSetting
{
    public static string RATEUS_URL
    {
        get
        {
            return "https://play.google.com/store/apps/details?id=com.solvario.puzzlebox.puzzles";
        }
    }
    public static string SHARE_URL
    {
        get
        {
            return "http://www.boxapps.example/to/puzzlebox";
        }
    }

    public static string FACEBOOK_URL
    {
        get
        {
            return "https://www.facebook.com/Puzzle-Box-200045577392543";
        }
    }

    /// <summary>
    /// Scene names for loading by name; LevelManager.playNextLevel passes the same "Home" text
    /// directly.
    /// </summary>
    public const string SCENE_HOME = "Home";
    public const string SCENE_LAUNCHER = "GameLauncher";
    public const string SCENE_LOADING = "Loading";

    public const string LAYER_FORWARD_UI = "ForwardUI";
    public const string DIALOG_UI = "DialogUI";

    public const double HALF_OFF_OVERTIME = 3600;
    /// <summary>
    /// DiscountLogic uses this both as the minimum online time today and as the minimum gap between
    /// discount popups.
    /// </summary>
    public const int DISCOUNT_INTERVAL_TIME = 900; //15 分鐘
    public const int RATEUS_INTERVAL_TIME = 900; //15 分鐘.

#pragma warning disable 0414
    /// GameType 的背景ICON等信息
    public static readonly Dictionary<GameType, GameTypeVewData> UIGameInfo = new Dictionary<GameType, GameTypeVewData>() {
    {GameType.FLOW,new GameTypeVewData("connect",ColorUtil.HexToColor("55c052ff"),"katong-connect")},
    {GameType.TANGRAM,new GameTypeVewData("tangram",ColorUtil.HexToColor("e6477fff"),"katong-tangram")},
    {GameType.PLUMBER,new GameTypeVewData("plumber",ColorUtil.HexToColor("ec8349ff"),"katong-plumber")},
    {GameType.ESCAPE,new GameTypeVewData("escape",ColorUtil.HexToColor("1eb4d4ff"),"katong-escape")},
    {GameType.UNROLLBALL,new GameTypeVewData("rolling-ball",ColorUtil.HexToColor("dd58ccff"),"katong-rolling-ball")},
    {GameType.BLOCKS,new GameTypeVewData("blocks",ColorUtil.HexToColor("f2b512ff"),"katong-blocks")},
    {GameType.ONESTROKE,new GameTypeVewData("onestroke",ColorUtil.HexToColor("a24ed2ff"),"katong-onestroke")},
    {GameType.FILL,new GameTypeVewData("fill",ColorUtil.HexToColor("f165a0ff"),"katong-fill")},
    {GameType.NUMBERLINK,new GameTypeVewData("number-link",ColorUtil.HexToColor("646fdfff"),"katong-number-link")},
    {GameType.BLENDOKU,new GameTypeVewData("huedoku",ColorUtil.HexToColor("99c835ff"),"katong-huedoku")},
    {GameType.DOTLINE,new GameTypeVewData("waveline",ColorUtil.HexToColor("27b491ff"),"katong-waveline")},
    {GameType.SUDOKU,new GameTypeVewData("sudoku",ColorUtil.HexToColor("725dcbff"),"katong-sudoku")},
    {GameType.KAMI,new GameTypeVewData("kami",ColorUtil.HexToColor("4194dbff"),"katong-kami")},
    };

    /// <summary>
    /// Thirteen colors read by position through GetGameItemColor.
    /// </summary>
    private static readonly List<Color> GameItemColor = new List<Color>()
    {
        ColorUtil.HexToColor("e6477fff"),
        ColorUtil.HexToColor("ec8349ff"),
        ColorUtil.HexToColor("f2b512ff"),
        ColorUtil.HexToColor("99c835ff"),
        ColorUtil.HexToColor("55c052ff"),
        ColorUtil.HexToColor("f165a0ff"),
        ColorUtil.HexToColor("dd58ccff"),
        ColorUtil.HexToColor("a24ed2ff"),
        ColorUtil.HexToColor("725dcbff"),
        ColorUtil.HexToColor("646fdfff"),
        ColorUtil.HexToColor("4194dbff"),
        ColorUtil.HexToColor("1eb4d4ff"),
        ColorUtil.HexToColor("27b491ff"),
    };

    /// <summary>
    /// Reward keys to small icon sprite names; coin3 appears here but not in UIRewardsBigIco.
    /// </summary>
    public static readonly Dictionary<string, string> UIRewardsIco = new Dictionary<string, string>()
    {
        {"coin0","gift-coins-1"},
        {"coin1","gift-coins-2"},
        {"coin2","gift-coins-3"},
        {"coin3","commodity3"},
        {"halfOff","gift-free50"},
        {"oneMore","gift-palyagain-coins"},
        {"xp","gift-xp"},
    };
    public static readonly Dictionary<string, string> UIRewardsBigIco = new Dictionary<string, string>()
    {
        {"coin0","gift-big-coins-1"},
        {"coin1","gift-big-coins-2"},
        {"coin2","gift-big-coins-3"},
        {"halfOff","gift-big-free50"},
        {"oneMore","gift-big-palyagain-coins"},
        {"xp","gift-big-xp"}
    };
    /// <summary>
    /// An index at or past the end falls back to the first color, so index 13 returns the color at
    /// 0; a negative index is not caught and makes the list throw.
    /// </summary>
    public static Color GetGameItemColor(int index)
    {
        return index >= GameItemColor.Count ? GameItemColor[0] : GameItemColor[index];
    }

    /// <summary>
    /// Keys join a tier name and a number from 0 to 2, five tiers giving fifteen entries; the
    /// default comparer is case-sensitive, so a lookup must match the key text exactly, including
    /// upper case and the single space.
    /// </summary>
    public static readonly Dictionary<string, Color> sectionItemColor = new Dictionary<string, Color>()
    {
          {"NOVICE 0",ColorUtil.HexToColor("99c835ff")},
          {"NOVICE 1",ColorUtil.HexToColor("55c052ff")},
          {"NOVICE 2",ColorUtil.HexToColor("27b491ff")},
          {"REGULAR 0",ColorUtil.HexToColor("1eb4d4ff")},
          {"REGULAR 1",ColorUtil.HexToColor("4194dbff")},
          {"REGULAR 2",ColorUtil.HexToColor("2b7cd8ff")},
          {"ADVANCED 0",ColorUtil.HexToColor("f2b512ff")},
          {"ADVANCED 1",ColorUtil.HexToColor("f6921dff")},
          {"ADVANCED 2",ColorUtil.HexToColor("ec7534ff")},
          {"EXPERT 0",ColorUtil.HexToColor("f165a0ff")},
          {"EXPERT 1",ColorUtil.HexToColor("dd58ccff")},
          {"EXPERT 2",ColorUtil.HexToColor("e6477fff")},
          {"MASTER 0",ColorUtil.HexToColor("a24ed2ff")},
          {"MASTER 1",ColorUtil.HexToColor("725dcbff")},
          {"MASTER 2",ColorUtil.HexToColor("646fdfff")},
    };
}
