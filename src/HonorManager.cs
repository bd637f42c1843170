using System;
using Pelvavik;

/// <summary>
/// The "you beat N% of players" figure, estimated from the share of the catalogue's levels done.
/// </summary>
public class HonorManager
{
    public static void getUserExceed(Action<int> onResult)
    {
        if (onResult == null)
        {
            return;
        }
        int total = 0;
        foreach (var game in GameConfig.GetGames())
        {
            total += GameConfig.GetLevelsCount(game.EGameType);
        }
        onResult(total == 0 ? 0 : Math.Min(99, GameData.GetAllCompletedLevels() * 100 / total));
    }
}
