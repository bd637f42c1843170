using UnityEngine;

/// <summary>
/// Base of the shop's rows: where the shop was opened from, and the row's entry animation.
/// </summary>
public class BaseShopAnimItem : MonoBehaviour
{
    public IAPFrom iAPFrom;

    public void PlayEnterAnimation()
    {
        GetComponent<Animator>().Play("OnEnter", -1, 0f);
    }
}
