/*
 * Announces that a game has been unlocked. On enter it fills in the game's name and icon, plays
 * the unlock sound and broadcasts a refresh event with the game name. Play makes that game
 * current, records a trial unlock if it is not yet unlocked, and then either closes the popup in a
 * game scene or, from home, opens section selection or the newbie level. Close logs, pops the
 * popup and shows the next queued unlock dialog if one is waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

public class UnLockNewGameView : AnimateView
{
    [SerializeField]
    private Text txtGameName;
    [SerializeField]
    private StatuImage StatuImage;
    private UnLockNewGameContext unLockNewGameContext;

    public UnLockNewGameView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        // Kept because InitUI and nextToAction read the game name from it later.
        unLockNewGameContext = (UnLockNewGameContext)context;
        SetActive(true);
        base.OnEnter(context);
        InitUI();

        Pelvavik.Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Refresh_UnLockGame,
                new stUIEventParams { str_gameType = unLockNewGameContext.GameName });
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void InitUI()
    {
        GameType gameType = unLockNewGameContext.GameName.ToGameType();
        ResponseGameInfo info = GameConfig.GetGameInfo(gameType);
        // With no game info the name and icon keep their old values, but the unlock sound still
        // plays.
        if (info != null)
        {
            txtGameName.text = GameConfig.GetLocalDisplayName(gameType);
            this.StatuImage.SetSprite(LocalGlobalSetting.UIGameInfo.TryGet(gameType).IcoName);
        }

        AudioManager.PlayOneShot(eAudioId.unlock);
    }

    public void OnBtnPlayGameClicked()
    {       

        PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{            
            {"click","play"}
        });

        nextToAction();
    }
    
    private void nextToAction()
    {
        // Only Play makes the announced game the current one; closing leaves the game as it was.
        LevelManager.gameType = unLockNewGameContext.GameName.ToEnum<GameType>();
        string gameName = LevelManager.gameType.ToString();
        if (!GameData.GetGameUnLockData().IsUnlock(gameName))
        {
            GameData.GetTempGameUnlockData().DoUnlockGame(gameName, enUnlockGameType.trial, true);
        }

        if (PelvavikSceneManager.IsGame())
        {
            UIPopSelf();
        }
        else
        {            
            // E.g. with 0 completed levels the newbie level starts; with 1 or more, all views are
            // popped and section selection opens 0.45 s later.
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

	public void OnBtnCloseClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, "click", "close");
        UIPopSelf(UIType.UnLockNewGameView);

        if(UIQueueTempData.HasWaitShowUnlockGame())
        {
             MonoSingleton<DialogLogic>.Instance.DisplayDialog();
        }
    }
}
