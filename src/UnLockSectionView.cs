/*
 * Popup shown for a locked section of the current game, whose id comes from the static
 * UnLockSectionContext.SectinID. InitUI loads that section into CurSection, which every later
 * handler reads, so it has to run on enter before any button is used. Coins unlock the section in
 * GameLockData. A completed reward video from this view, or Enter, runs nextToAction, which
 * records a temporary section unlock when needed and replaces section selection with level
 * selection for that section.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

public class UnLockSectionView : AnimateView
{
    [SerializeField]
    private Text txtUnlockLevel;
    [SerializeField]
    private Text txtBtnVideo;
    [SerializeField]
    private Text txtUnlockCoin;
    [SerializeField]
    private Text txtGameName;
    [SerializeField]
    private StatuImage statuImage;
    [SerializeField]
    private GameObject btnEnter;
    [SerializeField]
    private GameObject btnVideo;
    [SerializeField]
    private GameObject unlockObject;
    
    /// <summary>
    /// Source tag for this view's videos; both ad handlers ignore events that carry another tag.
    /// </summary>
    static readonly string STR_VIDEOFROM = VideoClickFrom.trial_section.ToString();
    private string str_default_desc = string.Empty;
    private bool isWatchVideo = false;
    /// <summary>
    /// Set in InitUI from the current game type and the section id held by the context class.
    /// </summary>
    ResponseSection CurSection;

    public UnLockSectionView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        InitUI();
        base.OnEnter(context);
        // Reset on each enter so a video finished during an earlier showing cannot unlock this
        // one.
        isWatchVideo = false;
        // The handlers are attached only between enter and exit.
        AdsManager.Instance.onRewardVideoClose += OnRewardVideoClose;
        AdsManager.Instance.onRewardVideoComplete += OnRewardVideoComplete;
    }

    public override void OnResume(BaseContext context)
    {
    }

    public override void OnPause(BaseContext context)
    {
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        AdsManager.Instance.onRewardVideoClose -= OnRewardVideoClose;
        AdsManager.Instance.onRewardVideoComplete -= OnRewardVideoComplete;
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    protected void InitUI()
    {
        string gameName = LevelManager.gameType.ToString();

         CurSection = GameConfig.GetSection(LevelManager.gameType,UnLockSectionContext.SectinID);
        int levelId = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameLevel(gameName);
        // The price comes from the section itself, not from server config.
        int coin = CurSection.UnlockCoins;

        InitTempUnlockButtons();
        bool isTempUnlock = (tw as UnLockSectionContext).IsTempUnlock;
        // Temporary unlock hides both buttons and centres the unlock block at x 0 with width 363;
        // otherwise Video is shown, Enter keeps the state InitTempUnlockButtons gave it, and the
        // block sits at x -261 with width 263.
        if (isTempUnlock == true)
        {
            btnEnter.SetActive(false);
            btnVideo.SetActive(false);
            var pos = unlockObject.gameObject.transform.localPosition;
            unlockObject.gameObject.transform.localPosition = new Vector3(0, pos.y, pos.z);

            var rect = unlockObject.GetComponent<RectTransform>();
            var size = rect.sizeDelta;

            rect.sizeDelta = new Vector2(363, size.y);
        }
        else
        {
            btnVideo.SetActive(true);
            var pos = unlockObject.gameObject.transform.localPosition;
            unlockObject.gameObject.transform.localPosition = new Vector3(-261, pos.y, pos.z);

            var rect = unlockObject.GetComponent<RectTransform>();
            var size = rect.sizeDelta;

            rect.sizeDelta = new Vector2(263, size.y);
        }

        // Temporary unlock shows the server's temporaryUnlockLevel in str_Youcanplayth1; otherwise
        // str_Completethep is formatted with the section's coin price.
        txtUnlockLevel.text = isTempUnlock == true ? string.Format(MultiUtils.GetString("str_Youcanplayth1"), MonoSingleton<ServerConfig>.GetInstance().GetServerData().global.temporaryUnlockLevel) : string.Format(MultiUtils.GetString("str_Completethep"), CurSection.UnlockCoins);
        txtBtnVideo.transform.GetOrAddComponent<MultiText>().SetKey(isTempUnlock == true ? "str_Continue" : "str_Trial");

        txtUnlockCoin.text = coin + "";
        // The title shows the section name rather than the game name.
        txtGameName.text = CurSection.Name;
    }


    private void InitTempUnlockButtons()
    {

        // Keyed on the game's trial record, not the section's.
        if (GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString()))
        {
            btnEnter.SetActive(true);
            btnVideo.SetActive(false);
        }
        else
        {
            btnEnter.SetActive(false);
            btnVideo.SetActive(true);
        }
    }

    public void OnBtnUnlockSectionClicked()
    {
        string gameName = LevelManager.gameType.ToString();
        PbAnalytics.LogAppEvent(enFirebase.POPUP_locked,new Dictionary<string,object>(){
            {"state",isPreviewedUnlock()?"privewed":"unlock"},           
            {"click","unlock"},
            {"game",LevelManager.gameType.ToString()},
            {"from",getFrom()}
        });
        // A section that is already unlocked just closes the popup.
        if (!MonoSingleton<GameLockData>.Instance.IsLock(LevelManager.gameType, CurSection.Id))
        {
            UIPopSelf();
        }
        else
        {
            // E.g. a price of 200 with 250 coins leaves 50: the section is unlocked, its temporary
            // record (key "7" for section id 7) is removed, a Data_UnLockSection event is sent,
            // the popup closes and a buy is logged. With 150 coins the shop opens instead.
            if (GameData.GetPlayerData().Coin >= CurSection.UnlockCoins)
            {
                GameData.GetPlayerData().AddCoin(-CurSection.UnlockCoins, enCoinChangeType.unlock_section);
                MonoSingleton<GameLockData>.Instance.UnlockSection(LevelManager.gameType, CurSection.Id);

                GameData.GetTempSectionUnlockData().RemoveUnlockGame(CurSection.Id + string.Empty);

                HUIEventManager.Instance.DispatchUIEvent(enUIEventID.Data_UnLockSection, default(stUIEventParams));
                UIPopSelf();


                PbAnalytics.LogAppEvent(enFirebase.unlock_section, new Dictionary<string, object>{
                    { "from",LevelManager.gameType.ToString() },
                    { "section",  CurSection.GetEnName()},
                    { "method","buy" }
                });
            }
            else
            {
                ContextManager.Instance.Push(new ShopContext(IAPFrom.other));
            }

        }
    }

    public void OnBtnWatchVideoClicked()
    {
        // A ready video plays at once; offline returns with a toast and no log; otherwise a
        // loading view is pushed and checkVideoReady polls for a video.
        bool hasRewardVideo = AdsManager.Instance.isRewardVideoReady();
        if (hasRewardVideo)
        {
            AdsManager.Instance.showRewardVideo(STR_VIDEOFROM);
        }
        else
        {

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Toast.showToast(MultiUtils.GetString("str_Nonetworkcon"));
                return;
            }

            ContextManager.Instance.Push(new VideoLoadingContext(OnVideoLoadingClosed));
            // Started by name so OnVideoLoadingClosed can stop it with StopCoroutine(string).
            StartCoroutine("checkVideoReady");
        }

        PbAnalytics.LogAppEvent(enFirebase.video_click, new Dictionary<string, object>(){
            {"State", hasRewardVideo ? "ready" : "not_ready"},    
            {"From",VideoClickFrom.trial_section.ToString()},
            {"Game",LevelManager.gameType.ToString()},
            {"Section",CurSection.GetEnName()}
        });
    }

    IEnumerator checkVideoReady()
    {
        // Up to LOADING_TIMEOUT one-second polls; the check after the loop decides, and the
        // loading view is popped either way before the video or the failure toast.
        int count = VideoLoadingView.LOADING_TIMEOUT;
        while (count > 0)
        {
            bool hasVideo = AdsManager.Instance.isRewardVideoReady();
            if (hasVideo)
                break;

            yield return new WaitForSeconds(1.0f);
            count--;
        }
        bool videoReady = AdsManager.Instance.isRewardVideoReady();
        if (videoReady)
        {
            ContextManager.Instance.Pop(UIType.VideoLoadingView, true);            
            AdsManager.Instance.showRewardVideo(STR_VIDEOFROM);
        }
        else
        {
            ContextManager.Instance.Pop(UIType.VideoLoadingView, true);
            Toast.showToast(MultiUtils.GetString("str_Loadingfaile"));
        }
    }

    void OnVideoLoadingClosed()
    {
        // Stops polling when the user closes the loading view, so no video appears later.
        StopCoroutine("checkVideoReady");
    }

    public void OnBtnEnterClicked()
    {
        // The analytics state is read after nextToAction has run.
        nextToAction();
        PbAnalytics.LogAppEvent(enFirebase.POPUP_locked, new Dictionary<string, object>(){
            {"state",isPreviewedUnlock()?"privewed":"unlock"},   
            {"click","enter"},
            {"game",LevelManager.gameType.ToString()},
            {"from",getFrom()}
        });
    }

    bool isGmaeSceneAndPreviewedUnlcok()
    {
        // True only for a temporary unlock inside a game scene.
        return (tw as UnLockSectionContext).IsTempUnlock && PelvavikSceneManager.IsGame();
    }

    /// <summary>
    ///  试玩或唤醒
    /// </summary>
    /// <returns></returns>
    bool isPreviewedUnlock()
    {
        // Reads the game's trial record, not the section's.
        return (tw as UnLockSectionContext).IsTempUnlock || GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());
    }

    /// <summary>
    /// 游戏场景还是首页
    /// </summary>
    /// <returns></returns>
    string getFrom()
    {
        return PelvavikSceneManager.IsGame() == true ? "gameplay" : "home";
    }

    public void OnBtnCloseClicked()
    {
		        PbAnalytics.LogAppEvent(enFirebase.POPUP_locked, new Dictionary<string, object>()
        {
            { "state",isPreviewedUnlock()?"privewed":"unlock" },
            { "click",  "close" },
            { "game",LevelManager.gameType.ToString() },
            { "from", getFrom() }
        });

        // A temporary unlock inside a game pops every view and goes home after 0.45 s; otherwise
        // only this popup closes.
        if (isGmaeSceneAndPreviewedUnlcok() == true)
        {
            ContextManager.Instance.PopAll();
            PelvavikSceneManager.DelayLoadToHome(0.45f, true);
        }
        else
        {
            UIPopSelf(UIType.UnLockSectionView);
        }
    }

    private void OnRewardVideoClose(string from)
    {

        // Needs a completed video from this view's source; anything else is only logged.
        if (isWatchVideo == true && from == STR_VIDEOFROM)
        {
            nextToAction();
            TaskDataDailyVideo.update();
        }
        else
        {
            LogUtil.LogError(string.Format("UnLockGameView.OnRewardVideoClose:{0}-{1}", isWatchVideo, from));
        }
    }

    private void nextToAction()
    {
        // Only sections flagged NeedUnlock get a temporary record, keyed by the id as a string,
        // e.g. "7".
        if (CurSection.NeedUnlock)
        {
            GameData.GetTempSectionUnlockData().DoUnlockGame(CurSection.Id + string.Empty, enUnlockGameType.buy, false);
        }

        // The section becomes current before LevelSelectContext is pushed; section selection is
        // popped before the push and this popup after it.
        LevelManager.currentSection = CurSection.Id;
        ContextManager.Instance.Pop(UIType.SectionSelectView, true);
        ContextManager.Instance.Push(new LevelSelectContext());
        UIPopSelf();

        // Logged as a trial both for Enter and for a rewarded video.
        PbAnalytics.LogAppEvent(enFirebase.unlock_section, new Dictionary<string, object>{
            { "from",LevelManager.gameType.ToString() },
            { "section",  CurSection.GetEnName()},
            { "method","trial" }
        });
    }

    private void OnRewardVideoComplete(string from)
    {
        LogUtil.LogError(string.Format("UnLockGameView.OnRewardVideoComplete:{0}", from));
        // Only marks the flag; the unlock waits for the close event.
        if (from == STR_VIDEOFROM)
        {
            isWatchVideo = true;
        }
    }


}
