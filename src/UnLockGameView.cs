/*
 * Popup shown for a locked game of the current game type. Coins buy the game and record it in the
 * game unlock data. A completed reward video from this view, or Enter, runs nextToAction, which
 * records a trial unlock in the temporary unlock data when the game is not yet unlocked and then
 * moves on. A temporary-unlock flag read through tw changes the layout, the text and what closing
 * does, and the buttons log POPUP_locked analytics events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

public class UnLockGameView : AnimateView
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
    /// Source tag passed to showRewardVideo and compared in both ad handlers, so only videos
    /// started from this view count.
    /// </summary>
    private static readonly string STR_VIDEOFROM = VideoClickFrom.preview.ToString();
    private string str_default_desc = string.Empty;
    /// <summary>
    /// Set only by a completed video carrying this view's source and reset on each enter;
    /// OnRewardVideoClose needs it before granting the trial.
    /// </summary>
    private bool isWatchVideo = false;

    public UnLockGameView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        InitUI();
        base.OnEnter(context);
        isWatchVideo = false;
        // The handlers are attached only between enter and exit, so a video that closes after the
        // popup has gone is not handled here.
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

        // Both the required level and the coin price come from server config, keyed by the game
        // type's name.
        int levelId = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameLevel(gameName);
        int coin = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameCoin(gameName);

        // Sets both buttons from the trial data; the branch below then overrides btnEnter, so only
        // btnVideo keeps this result.
        InitTempUnlockButtons();
        bool isTempUnlock = (tw as UnLockGameContext).IsTempUnlock;
        // Temporary unlock: Enter is hidden and the unlock block is centred at x 0 with width 363;
        // otherwise it sits at x -261 with width 263 beside a visible Enter. Y, z and height are
        // kept.
        if (isTempUnlock==true)
        {
            btnEnter.SetActive(false);

            var pos = unlockObject.gameObject.transform.localPosition;
            unlockObject.gameObject.transform.localPosition = new Vector3(0, pos.y, pos.z);

            var rect = unlockObject.GetComponent<RectTransform>();
            var size = rect.sizeDelta;

            rect.sizeDelta = new Vector2(363, size.y);
        }
        else
        {
            btnEnter.SetActive(true);

            var pos = unlockObject.gameObject.transform.localPosition;
            unlockObject.gameObject.transform.localPosition = new Vector3(-261, pos.y, pos.z);

            var rect = unlockObject.GetComponent<RectTransform>();
            var size = rect.sizeDelta;

            rect.sizeDelta = new Vector2(263, size.y);
        }

        // Temporary unlock shows the server's temporaryUnlockLevel in str_Youcanplayth; otherwise
        // str_Youneedtorea shows the level needed to unlock the game.
        txtUnlockLevel.text = isTempUnlock == true ? string.Format(MultiUtils.GetString("str_Youcanplayth"), MonoSingleton<ServerConfig>.GetInstance().GetServerData().global.temporaryUnlockLevel) : string.Format(MultiUtils.GetString("str_Youneedtorea"), levelId);
        txtBtnVideo.transform.GetOrAddComponent<MultiText>().SetKey(isTempUnlock==true ? "str_Continue" : "str_Trial");

        txtUnlockCoin.text = coin + "";
        txtGameName.text = GameConfig.GetLocalDisplayName(LevelManager.gameType);
        statuImage.SetSprite(LocalGlobalSetting.UIGameInfo.TryGet(LevelManager.gameType).IcoName);
    }

    private void InitTempUnlockButtons()
    {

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

    public void OnBtnUnlockGameClicked()
    {
        string gameName = LevelManager.gameType.ToString();
        
        PbAnalytics.LogAppEvent(enFirebase.POPUP_locked,new Dictionary<string,object>(){
            {"state",isPreviewedUnlock()?"privewed":"unlock"},           
            {"click","unlock"},
            {"game",LevelManager.gameType.ToString()},
            {"from",getFrom()}
        });

        // Analytics are logged before this check, and a game that is already unlocked just closes
        // the popup.
        if (GameData.GetGameUnLockData().IsUnlock(gameName))
        {
            UIPopSelf();
        }
        else
        {
            int coin = MonoSingleton<ServerConfig>.GetInstance().ServerData.gameUnclock.GetUnlockGameCoin(gameName);
            // E.g. a price of 300 with exactly 300 coins passes, leaving 0, and the game is
            // unlocked; with 299 coins the shop opens and this popup stays.
            if (GameData.GetPlayerData().Coin >= coin)
            {
                
                GameData.GetPlayerData().AddCoin(-coin, enCoinChangeType.unlock);
                GameData.GetGameUnLockData().DoUnlockGame(gameName, enUnlockGameType.buy, true);
                UIPopSelf();
            }
            else
            {
                ContextManager.Instance.Push(new ShopContext(IAPFrom.other));
            }

        } 
    }

    public void OnBtnWatchVideoClicked()
    {
        // A ready video plays at once; otherwise, when online, a loading view is pushed and
        // checkVideoReady polls for one.
        bool hasRewardVideo = AdsManager.Instance.isRewardVideoReady();
        if(hasRewardVideo){
            AdsManager.Instance.showRewardVideo(STR_VIDEOFROM);
        } else {
            
            // Going offline returns before either analytics event, so those taps are not logged.
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                Toast.showToast(MultiUtils.GetString("str_Nonetworkcon"));
                return;
            }

            ContextManager.Instance.Push(new VideoLoadingContext(OnVideoLoadingClosed));
            // Started by name so OnVideoLoadingClosed can stop it with StopCoroutine(string).
            StartCoroutine("checkVideoReady");
        }
        PbAnalytics.LogAppEvent(enFirebase.video_click, new Dictionary<string, object>(){
            {"State", hasRewardVideo ? "ready" : "not_ready"},    
            {"From",VideoClickFrom.preview.ToString()},
            {"Game",LevelManager.gameType.ToString()}
        });

        PbAnalytics.LogAppEvent(enFirebase.POPUP_locked,new Dictionary<string,object>(){
            {"state",isPreviewedUnlock()?"privewed":"unlock"},   
            {"click","video"},
             {"game",LevelManager.gameType.ToString()},
             {"from",getFrom()}
        });
    }

    IEnumerator checkVideoReady()
    {
        // Polls once per second up to LOADING_TIMEOUT times; e.g. a video ready at the third check
        // means two waits. The check after the loop decides, and the loading view is popped in
        // both outcomes.
        int count = VideoLoadingView.LOADING_TIMEOUT;
        while(count > 0){
            bool hasVideo = AdsManager.Instance.isRewardVideoReady();
            if (hasVideo)
                break;
            
            yield return new WaitForSeconds(1.0f);
            count--;
        }
        bool videoReady = AdsManager.Instance.isRewardVideoReady();
        if(videoReady)
        {
            ContextManager.Instance.Pop(UIType.VideoLoadingView, true);
            AdsManager.Instance.showRewardVideo(STR_VIDEOFROM);
        } else {
            ContextManager.Instance.Pop(UIType.VideoLoadingView, true);
            Toast.showToast(MultiUtils.GetString("str_Loadingfaile"));
        }
    }

    void OnVideoLoadingClosed()
    {
        // Closing the loading view stops the polling, so no video starts after the user has given
        // up.
        StopCoroutine("checkVideoReady");
    }

    public void OnBtnEnterClicked()
    {
        // The action runs first, so the logged state is read after nextToAction may have recorded
        // a trial unlock.
        nextToAction();
        PbAnalytics.LogAppEvent(enFirebase.POPUP_locked,new Dictionary<string,object>(){
            {"state",isPreviewedUnlock()?"privewed":"unlock"},   
            {"click","enter"},
            {"game",LevelManager.gameType.ToString()},
            {"from",getFrom()}
        });
    }

    bool isGmaeSceneAndPreviewedUnlcok()
    {
        // True only for a temporary unlock viewed inside a game scene.
        return (tw as UnLockGameContext).IsTempUnlock && PelvavikSceneManager.IsGame();
    }

    /**
     *  试玩或唤醒
     */
    bool isPreviewedUnlock()
    {
        // True for a temporary unlock or when the game has a trial record.
        return (tw as UnLockGameContext).IsTempUnlock || GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());
    }
    /**
     *  游戏场景还是首页
     */
    string getFrom()
    {
        return PelvavikSceneManager.IsGame() == true ? "gameplay" : "home";
    }

    public void OnBtnCloseClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.POPUP_locked,new Dictionary<string,object>(){
            {"state",isPreviewedUnlock()?"privewed":"unlock"},   
            {"click","close"},
            {"game",LevelManager.gameType.ToString()},
            {"from",getFrom()}
        });

        // Closing a temporary unlock inside a game clears every view and returns home after 0.45
        // s; otherwise only this popup closes.
        if (isGmaeSceneAndPreviewedUnlcok()==true)
        {
            ContextManager.Instance.PopAll();
            PelvavikSceneManager.DelayLoadToHome(0.45f, true);
            
        }
        else
        {
            UIPopSelf(UIType.UnLockGameView);
        }
    }

    private void OnRewardVideoClose(string from)
    {
        
        // Needs a completed video from this view's source; a skipped video or one from another
        // source is only logged.
        if (isWatchVideo == true && from==STR_VIDEOFROM)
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
        string gameName = LevelManager.gameType.ToString();
        // A game already in the unlock data gets no trial record.
        if (!GameData.GetGameUnLockData().IsUnlock(gameName))
        {
            GameData.GetTempGameUnlockData().DoUnlockGame(gameName, enUnlockGameType.trial, true);
        }

        // In a game scene only the popup closes; from home, a game with any completed level pops
        // all views and opens section selection 0.45 s later, and a game with none starts the
        // newbie level.
        if (PelvavikSceneManager.IsGame())
        {
            UIPopSelf();
        }
        else
        {
            if(GameData.GetAllCompletedLevelsCount(LevelManager.gameType)>0){
                ContextManager.Instance.PopAll();
                Timer.Register(0.45f, () =>
                {
                    ContextManager.Instance.Push(new SectionSelectContext());
                });
            } else {
                LevelManager.playNewbieLevel(LevelManager.gameType);
            }
        }
    }

    private void OnRewardVideoComplete(string from)
    {
        LogUtil.LogError(string.Format("UnLockGameView.OnRewardVideoComplete:{0}", from));
        if (from==STR_VIDEOFROM)
        {            
            isWatchVideo = true;
        }
    }


}
