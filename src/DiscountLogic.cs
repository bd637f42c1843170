/*
 * Decides when to push the discount popup and records each showing so it is not repeated too soon.
 * NeedShow requires a non-paying coin-tip user in the game scene, off guide levels, with enough
 * online time today, a gap since the last showing, and no showing within the last day. Show checks
 * NeedShow again before pushing the popup and updating the in-memory and saved records.
 */
using Pelvavik;

public class DiscountLogic : BaseMonoSingleton<DiscountLogic>, IDiaplayDialog
{
    /// <summary>
    /// Holds TodayOnlineTime when the popup was shown, which NeedShow compares with TodayOnlineTime.
    /// </summary>
    public int lastShowTime = 0;

    public DiscountLogic()
    {
    }
    public bool NeedShow()
    {
        //非付费用户，且哦玩游戏在时间内
        //玩游戏和登陆游戏时间都是要在15分钟之上
        return !GameData.IsRechargeUser
               && GameData.IsCoinTipUser
               && GameData.TodayOnlineTime >= LocalGlobalSetting.DISCOUNT_INTERVAL_TIME
               && GameData.TodayOnlineTime - lastShowTime > LocalGlobalSetting.DISCOUNT_INTERVAL_TIME
               && PelvavikSceneManager.IsGame()
               && !LevelManager.isGuideLevel()
               && !IsTodayShow();
    }

    bool IsTodayShow()
    {
        if(!HPrefs.HasKey("PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME"))
        {
            return false;
        }
        if (CoreExtension.GetTotalDays(System.DateTime.Now, HPrefs.GetValue<System.DateTime>("PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME",System.DateTime.Now.AddDays(-1))) >= 1)
        {
            return false;
        }
        return true;
    }

    public bool Show()
    {
        if (NeedShow())
        {
            Singleton<ContextManager>.Instance.Push(new DiscountContext());
            // Stored in memory only; the saved timestamp below is the record that outlasts this
            // object.
            lastShowTime = GameData.TodayOnlineTime;
            HPrefs.SetValue<System.DateTime>("PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME", System.DateTime.Now);
            return true;
        }
        return false;
    }

    
}
