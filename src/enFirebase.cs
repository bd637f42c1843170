/// <summary>
/// Analytics events; the member name is the event name sent.
/// </summary>
public enum enFirebase
{
    LoadingSucceed,
    gameplay_AddXp,
    gameplay_AddCoin,
    gameplay_CostCoin,
    gameplay_lvup,
    gameplay_lvup_popup,
    gameplay_hint,
    gameplay_EnterLevel,
    gameplay_LevelComplete,
    gamelplay_GuideComplete,
    ads_viedo,
    ads_insert,
    ads_video_failed,
    video_click,
    unlock_game,
    unlock_section,
    POPUP_unlock,
    POPUP_locked,
    setting_rateus,
    facebookfanpage,
    share
}
