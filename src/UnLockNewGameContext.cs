using UnityEngine;
using Pelvavik;

public class UnLockNewGameContext : BaseContext
{
    public string GameName;
    public UnLockNewGameContext(string gameName) : base(UIType.UnLockNewGameView)
    {
        GameName = gameName;
        // Sets the global current game type, so every later LevelManager.gameType read sees this
        // game.
        LevelManager.gameType = gameName.ToEnum<GameType>();
    }
}
