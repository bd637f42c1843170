/// <summary>
/// Ids of the UI events, whose values travel in stUIEventParams; Data_ members report player data
/// changes.
/// </summary>
public enum enUIEventID
{
    Data_PlayerExp_ChangeLog,
    Data_PlayerExp_Changed,
    Data_PlayerCoin_Changed,
    Data_PlayerLevel_Changed,
    Data_UnLockSection,
    UI_Refresh_UnLockGame,
    UI_Close_Shop,
    UI_Game_Completed,
    UI_Game_Hint,
    UI_Game_Reset,
    UI_Game_Undo,
    UI_Skip_NewbieGuide,
    UI_UPDATE_CUTOUT,
}
