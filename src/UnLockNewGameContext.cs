/*
 * Opens the new-game unlock popup, carrying the unlocked game's name as a string.
 */
using UnityEngine;
using Pelvavik;

public class UnLockNewGameContext : BaseContext
{
    public string GameName;
    public UnLockNewGameContext(string gameName) : base(UIType.UnLockNewGameView)
    {
        GameName = gameName;
    }
}
