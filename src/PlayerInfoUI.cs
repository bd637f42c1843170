/*
 * Shows the player's level, coins and experience toward the next level, and plays enter and exit
 * animations. Refresh reads fresh values from GameData every time it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoUI : MonoBehaviour
{
    [SerializeField]
    Slider sliderPlayerExp;
    [SerializeField]
    Text txtLevel;
    [SerializeField]
    Text txtCoin;

    [SerializeField]
    Animator animator;

    public void Refresh()
    {
        PlayerData playerData = GameData.GetPlayerData();
        // The slider's maximum is the server level table's value for Level + 1, so experience
        // fills toward the next level rather than the current one.
        sliderPlayerExp.maxValue = MonoSingleton<ServerConfig>.GetInstance().ServerData.userLevel.GetLevelExp(GameData.GetPlayerData().Level + 1);
        sliderPlayerExp.value = GameData.GetPlayerData().Exp;
        txtLevel.text = string.Format("LV.{0}", playerData.Level);
        txtCoin.text = string.Format("{0}", playerData.Coin);
    }

    public void PlayEnter()
    {
        // A layer of -1 and a normalized time of 0 restart the state from its beginning, even if
        // it is already playing.
        animator.Play("OnEnter", -1, 0);
    }

    public void PlayExit()
    {
        animator.Play("OnExit", -1, 0);
    }

}
