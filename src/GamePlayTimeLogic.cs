using UnityEngine;

public class GamePlayTimeLogic : MonoSingleton<GamePlayTimeLogic>
{
    /// <summary>
    /// Opens the game's page in the store, where the player can rate it.
    /// </summary>
    public void DoRateUs()
    {
        Application.OpenURL(LocalGlobalSetting.RATEUS_URL);
    }
}
