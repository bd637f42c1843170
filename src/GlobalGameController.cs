/*
 * Inspector-edited assets: launch settings and per-game-type switches with icons, plus a singleton
 * that answers queries against one GlobalGameConfig. GlobalGameConfig keeps a list of
 * GameTypeConfig entries and answers each query by scanning that list for the requested game type.
 * GlobalGameController must receive its config through Initialize before IsValid or the icon
 * getters run, since they use the stored reference directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


[CreateAssetMenu(menuName = "Tools/GameLauncherConfig")]
public class GameLauncherConfig : ScriptableObject
{
    [SerializeField]
    [Header("客户端游戏开关，很重要，必须检查")]
    public GlobalGameConfig globalGameConfig;
    [SerializeField]
    [Header("Manager 日志开关")]
    public bool useLog = true;
    public bool devMode = true;

    [SerializeField]
    [Header("True 测试服")]
    public bool isTest = true;

    [SerializeField]
    [Header("渠道版本 Ac/Official")]
    public enGameChannel gameChannel = enGameChannel.Official;

    /// <summary>
    /// The Range attributes on this and the next two fields only limit values entered in the
    /// Inspector; code can still assign any int.
    /// </summary>
    [SerializeField]
    [Header("Http TimeOut")]
    [Range(1, 20)]
    public int httpTimeOut = 3;

    [SerializeField]
    [Header("同时下载数量")]
    [Range(3, 20)]
    public int maxDownloads = 3;

    [SerializeField]
    [Header("下载错误重试次数")]
    [Range(3, 15)]
    public int maxErrorDownloads = 3;
}

[Serializable]
public class GameTypeConfig
{
    [SerializeField]
    public GameType gameType;
    [SerializeField]
    public Sprite icon;
    [SerializeField]
    public Sprite ktIcon;
    [SerializeField]
    public bool isOn;
}

[CreateAssetMenu(menuName = "Tools/GlobalGameConfig")]
public class GlobalGameConfig : ScriptableObject
{
    [SerializeField]
    private List<GameTypeConfig> gameTypeConfigs;

    public bool IsValid(GameType gameType)
    {
        // A game type is valid when any entry for it is switched on, so with duplicate entries one
        // enabled entry is enough, while the icon getters use only the first entry.
        foreach (GameTypeConfig item in gameTypeConfigs)
        {
            if (item.gameType == gameType && item.isOn)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry for the type, or null, in which case both icon getters return null.
    /// </summary>
    GameTypeConfig getGameTypeConfig(GameType gameType)
    {
        foreach (GameTypeConfig item in gameTypeConfigs)
        {
            if (item.gameType == gameType)
            {
                return item;
            }
        }
        return null;
    }

    public Sprite GetGameIcon(GameType gameType)
    {
        GameTypeConfig config = getGameTypeConfig(gameType);
        if (config != null)
        {
            return config.icon;
        }
        return null;
    }

    public Sprite GetGameKtIcon(GameType gameType)
    {
        GameTypeConfig config = getGameTypeConfig(gameType);
        if (config != null)
        {
            return config.ktIcon;
        }
        return null;
    }

}


public class GlobalGameController : Pelvavik.Singleton<GlobalGameController>
{
    private GlobalGameConfig mGlobalGameConfig;
    public void Initialize(GlobalGameConfig globalGameConfig)
    {
        mGlobalGameConfig = globalGameConfig;
    }

    public static bool IsValid(GameType gameType)
    {
        // Static, unlike the icon getters, so it reaches the config through the singleton
        // Instance.
        return Instance.mGlobalGameConfig.IsValid(gameType);
    }
    public Sprite GetGameIcon(GameType gameType)
    {
        return mGlobalGameConfig.GetGameIcon(gameType);
    }


    public Sprite GetGameKtIcon(GameType gameType)
    {
        return mGlobalGameConfig.GetGameKtIcon(gameType);
    }


}
