using DG.Tweening;
using UnityEngine;

/// <summary>
/// The coin counter; it swells and settles back when coins reach it.
/// </summary>
public class GoldInfoUI : MonoBehaviour
{
    public void showCoinReachAnim(float animTime)
    {
        transform.DOScale(new Vector3(1.2f, 1.2f, 1f), animTime / 2).OnComplete(() =>
        {
            transform.DOScale(Vector3.one, animTime / 2);
        });
    }
}
