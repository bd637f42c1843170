/// <summary>
/// Ids of the game's sound effects, eight members from button to coin_collect.
/// </summary>
public enum eAudioId
{
    button,
    fly_out,
    win,
    firework,
    unlock,
    levelUp_box,
    coin_drop,
    coin_collect,
}
