using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// Home: the modes with their progress, and the settings and shop buttons.
/// </summary>
public class HomeView : ItemListView
{
    public GameObject gameItemPrefab;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        Clear();
        foreach (var info in GameConfig.GetGames())
        {
            var go = AddItem(gameItemPrefab, info.GameType);
            // Set before the item's Start, which reads it.
            go.GetComponent<GameProgressInfo>().gameType = info.EGameType;
            string gameName = info.GameType;
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnGameClicked(gameName);
            });
        }
        base.OnEnter(context);
        MonoSingleton<DialogLogic>.Instance.DisplayDialog();
    }

    /// <summary>
    /// A locked mode opens its unlock pop-up; a mode with no level done starts its newbie level;
    /// any other opens its section list.
    /// </summary>
    public void OnGameClicked(string gameName)
    {
        LevelManager.gameType = gameName.ToGameType();
        if (IsLock(gameName))
        {
            Singleton<ContextManager>.Instance.Push(new UnLockGameContext(false));
        }
        else if (GameData.GetAllCompletedLevelsCount(LevelManager.gameType) > 0)
        {
            Singleton<ContextManager>.Instance.Pop(UIType.HomeView, true);
            Singleton<ContextManager>.Instance.Push(new SectionSelectContext());
        }
        else
        {
            LevelManager.playNewbieLevel(LevelManager.gameType);
        }
    }

    /// <summary>
    /// Locked until bought, on trial, or the player reaches the mode's unlock level.
    /// </summary>
    bool IsLock(string gameName)
    {
        return !GameData.GetGameUnLockData().IsUnlock(gameName)
            && !GameData.GetTempGameUnlockData().IsUnlock(gameName)
            && GameData.GetPlayerData().Level < MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameLevel(gameName);
    }

    public void OnSettingClicked()
    {
        Singleton<ContextManager>.Instance.Push(new SettingContext());
    }

    public void OnShopClicked()
    {
        Singleton<ContextManager>.Instance.Push(new ShopContext(IAPFrom.other));
    }
}
