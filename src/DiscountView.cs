/*
 * Shows the discounted coin offer with its localized price and closes itself when bought or when
 * the close button is hit. OnEnter registers OnPurchaseSuccess with IAPManager and OnExit
 * unregisters it, so the handler is only hooked up while the view is entered. The view is hidden
 * only once its exit animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Pelvavik;

/// <summary>
/// The discount offer: coins at a lower price, bought through the store.
/// </summary>
public class DiscountView : AnimateView
{
    const string PRODUCT_ID = "240_coins_0_99_discount";

    public Text txtDesc;
    public Text txtPrice;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        txtDesc.transform.GetOrAddComponent<MultiText>().SetKey("str_Limitedoffer");
        txtPrice.text = IAPConfig.GetLocalizedPrice(PRODUCT_ID);
        IAPManager.instance.RegisterPurchaseEvent(OnPurchaseSuccess, null);
        base.OnEnter(context);
    }

    public override void OnExit(BaseContext context)
    {
        IAPManager.instance.UnRegisterPurchaseEvent(OnPurchaseSuccess, null);
        base.OnExit(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    void OnPurchaseSuccess(Product product)
    {
        // The product is not checked, so any successful purchase reported while this view is
        // entered closes it.
        UIPopSelf();
    }

    public void OnBtnBuyClicked()
    {
        IAPManager.instance.PurchaseButtonClick(PRODUCT_ID, IAPPage.Promotion, IAPFrom.other);
    }

    public void OnBtnCloseClicked()
    {
        UIPopSelf();
    }
}
