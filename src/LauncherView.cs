using System;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Loading scene's start: config version, patch from the server, the catalogue and settings,
/// player data, ads and billing, then Home. PatchManager shows its download progress here.
/// </summary>
public class LauncherView : MonoBehaviour
{
    // 关卡分段文件的 Blowfish 密钥与 IV（文件格式的一部分）
    const string SECTION_KEY = "pbx.section.file";
    const string SECTION_IV = "pbxsecIV";

    public Text progressText;
    public Slider progressSlider;

    static LauncherView instance;
    GameLauncherConfig launcherConfig;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        launcherConfig = Resources.Load<GameLauncherConfig>("GameLauncherConfig");
        // AdsManager's and PatchManager's callbacks run only through the dispatcher.
        UnityMainThreadDispatcher.Instance.Initialize();
        ConfigVersion.Initialize();
        SetProgress(string.Empty, 10, 0.2f, null);
        PatchManager.Instance.Initialize(OnPatchFinished, launcherConfig.isTest, launcherConfig.useLog, launcherConfig.devMode);
    }

    /// <summary>
    /// Shows the text and moves the bar to percent over duration seconds, then calls onComplete.
    /// </summary>
    public static void SetProgress(string text, int percent, float duration, Action onComplete)
    {
        if (instance == null)
        {
            return;
        }
        instance.progressText.text = text;
        DOTween.To(v => instance.progressSlider.value = v, instance.progressSlider.value, percent / 100f, duration)
            .OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
    }

    void OnPatchFinished(ResponseGames resGames, ResponseGames cacheGames)
    {
        GameConfig.Instance.Initialize(resGames, cacheGames, SECTION_IV, SECTION_KEY, launcherConfig.useLog);
        GlobalGameController.Instance.Initialize(Resources.Load<GlobalGameConfig>("GlobalGameConfig"));
        GameData.GetPlayerData();
        MonoSingleton<ServerConfig>.Instance.GetServerData();
        AdsManager.Instance.loadRewardVideo();
        AdsManager.Instance.loadInterstitial();
        GameObject iap = new GameObject("IAPManager");
        DontDestroyOnLoad(iap);
        iap.AddComponent<IAPManager>();
        MonoSingleton<DialogLogic>.Instance.Initialize(MonoSingleton<UnLockNewGameLogic>.Instance, MonoSingleton<DiscountLogic>.Instance, MonoSingleton<FacebookFollowLogic>.Instance);
        SetProgress(string.Empty, 100, 0.2f, () => PelvavikSceneManager.DelayLoadToHome(0f, true));
    }
}
