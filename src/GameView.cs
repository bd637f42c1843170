using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// The bar over a game scene: section name, level number, and the hint, reset, skip-guide and home
/// buttons. A finished level gives its exp and opens the results screen.
/// </summary>
public class GameView : BaseView
{
    [SerializeField]
    Text txtSectionName;

    [SerializeField]
    Text txtLevel;

    [SerializeField]
    Text txtHintCoin;

    [SerializeField]
    GameObject btnSkipGuide;

    /// <summary>
    /// The game page's video (VideoClickFrom.gamepage): it gives a free hint.
    /// </summary>
    [SerializeField]
    VideoADButton videoADButton;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        GameContext mContext = context as GameContext;
        txtSectionName.text = mContext.SectionName;
        txtLevel.text = string.Format(MultiUtils.GetString("str_Level"), mContext.LevelId);
        txtHintCoin.text = HintCoin().ToString();
        btnSkipGuide.SetActive(LevelManager.isGuideLevel());
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Completed, OnGameCompleted);
        StartCoroutine(DisplayDialogInGame());
    }

    /// <summary>
    /// The level's pop-ups (DialogLogic) open once its scene is active: from Home or the section
    /// list the game scene is still loading when the game view enters.
    /// </summary>
    IEnumerator DisplayDialogInGame()
    {
        while (!PelvavikSceneManager.IsGame())
        {
            yield return null;
        }
        MonoSingleton<DialogLogic>.Instance.DisplayDialog();
    }

    public override void OnExit(BaseContext context)
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Completed, OnGameCompleted);
        SetActive(false);
    }

    int HintCoin()
    {
        return MonoSingleton<ServerConfig>.GetInstance().ServerData.global.hintCoin;
    }

    public void OnBtnHintClicked()
    {
        int coin = HintCoin();
        // Without enough coins the shop opens and no hint is given; the player now counts as told
        // that he lacks coins (the discount offer is for him).
        if (GameData.GetPlayerData().Coin < coin)
        {
            GameData.IsCoinTipUser = true;
            ContextManager.Instance.Push(new ShopContext(IAPFrom.other));
            return;
        }
        GameData.GetPlayerData().AddCoin(-coin, enCoinChangeType.hint);
        PbAnalytics.LogAppEvent(enFirebase.gameplay_hint, "from", LevelManager.gameType.ToString());
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Hint);
    }

    public void OnBtnResetClicked()
    {
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Reset);
    }

    public void OnBtnSkipGuideClicked()
    {
        btnSkipGuide.SetActive(false);
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Skip_NewbieGuide);
    }

    public void OnBtnHomeClicked()
    {
        ContextManager.Instance.PopAll();
        PelvavikSceneManager.DelayLoadToHome(0.45f, false, delegate
        {
            ContextManager.Instance.Push(new SectionSelectContext());
        });
    }

    void OnGameCompleted(HUIEvent hUIEvent)
    {
        GameData.GetPlayerData().AddExp(MonoSingleton<ServerConfig>.GetInstance().ServerData.global.levelExp, enXpChangeType.game);
        ContextManager.Instance.Push(new LevelSettlementContext(hUIEvent.m_eventParams.bool_param1));
    }
}
