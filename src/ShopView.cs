using UnityEngine;
using Pelvavik;

/// <summary>
/// The shop: one row per product and the video row. Closing it without a purchase or video tap
/// offers coins for a video.
/// </summary>
public class ShopView : ItemListView
{
    /// <summary>
    /// Set when the player starts a purchase or a video in the shop.
    /// </summary>
    public static bool hasUserAction = false;

    public GameObject shopItemPrefab;
    public ShopVideoADItem videoItem;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        hasUserAction = false;
        Clear();
        IAPFrom iAPFrom = (context as ShopContext).iAPFrom;
        foreach (var iAPItem in IAPConfig.itemList)
        {
            // The discount products are offered by their own pop-up.
            if (iAPItem.id.EndsWith("_discount"))
            {
                continue;
            }
            var go = AddItem(shopItemPrefab, iAPItem.id);
            ShopItem item = go.GetComponent<ShopItem>();
            item.iAPFrom = iAPFrom;
            item.BindProduct(iAPItem);
            item.EnableTagImage(null);
            item.PlayEnterAnimation();
        }
        videoItem.iAPFrom = iAPFrom;
        videoItem.GetComponent<VideoADButton>().videoFrom = VideoClickFrom.shop;
        videoItem.SetTitle(string.Format(MultiUtils.GetString("str_Watchavideot1"), MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward));
        videoItem.PlayEnterAnimation();
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Close_Shop, OnCloseShop);
        base.OnEnter(context);
    }

    public override void OnExit(BaseContext context)
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Close_Shop, OnCloseShop);
        base.OnExit(context);
    }

    void OnCloseShop(HUIEvent hUIEvent)
    {
        OnBtnCloseClicked();
    }

    public void OnBtnCloseClicked()
    {
        Singleton<ContextManager>.Instance.Pop(UIType.ShopView, true);
        if (!hasUserAction && GameData.GetVideoADCountForToday() > 0)
        {
            Singleton<ContextManager>.Instance.Push(new VideoADPromoViewContext());
        }
    }

    /// <summary>
    /// The restore purchases button: IAPManager is created in code, so the shop's button hands on.
    /// </summary>
    public void OnBtnRestoreClicked()
    {
        IAPManager.instance.RestoreButtonClick();
    }
}
