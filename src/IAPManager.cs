/*
 * Runs in-app purchases through Unity IAP. Start registers every configured product and
 * initializes purchasing, and OnInitialized stores the controller that later purchases and
 * restores depend on. PurchaseButtonClick checks the controller and product, shows the loading
 * view, remembers the page and source, and starts the store flow. The store then calls
 * ProcessPurchase, which validates the receipt on the device and, if it passes, grants the product
 * and notifies registered listeners; OnPurchaseFailed hides the loading view and notifies failure
 * listeners. The static hasUserAction flag, raised by a button click and cleared when a purchase
 * ends, decides whether coins are added and success listeners are called.
 */
using Pelvavik;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener
{
	#region//初始化代码

	/// <summary>
	/// Null until OnInitialized succeeds; IsInitialized, AllProducts, PurchaseButtonClick and
	/// RestoreButtonClick all test it.
	/// </summary>
	private IStoreController m_Controller;

	/// <summary>
	/// Set together with the controller in OnInitialized and read only by RestoreButtonClick.
	/// </summary>
	private IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// Rebuilt on every ProcessPurchase from the tangle data and the app's bundle identifier.
    /// </summary>
    private CrossPlatformValidator validator;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; if several instances wake, the last one is kept.
    /// </summary>
    public static IAPManager instance = null;

	/// <summary>
	/// Static and shared: true from a purchase button click until that purchase succeeds, fails or
	/// fails validation. Coins and success callbacks are given only while it is true.
	/// </summary>
	public static bool hasUserAction = false;
	private bool hasRestoreClicked = false;

    /// <summary>
    /// Multicast delegates built by RegisterPurchaseEvent; each callback runs once per time it was
    /// added.
    /// </summary>
    private Action<Product> purchaseSuccesAction;
    private Action<PurchaseFailureReason> purchaseFailAction;
	/// <summary>
	/// Page and source of the latest button-started purchase, handed to the grant step. A purchase
	/// arriving without a click reuses whatever values were stored last.
	/// </summary>
	private IAPPage iAPPage;
	private IAPFrom iAPFrom;

	private bool IsInitialized()
	{
		return m_Controller != null;
	}

	/// <summary>
	/// Called by Unity IAP once initialization succeeds. Localized prices go to IAPConfig here.
	/// Debug builds then log each purchasable product as currency code, price, price string and ID.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        LogUtil.Log("[TestInfo] IAP OnInitialized:success");
        IAPConfig.InitLocalizedPrice(controller.products.all);

        if (Debug.isDebugBuild)
        {
            LogUtil.Log("[TestInfo] Available items:");
            foreach (var item in controller.products.all)
            {
                if (item.availableToPurchase)
                {
                    LogUtil.Log("[TestInfo]" + string.Join(" - ",
                        new String[]
                        {
                       item.metadata.isoCurrencyCode,
                       item.metadata.localizedPrice.ToString(),
                       item.metadata.localizedPriceString,
                       item.definition.id

                        })); ;
                }
            }
        }
	}

	/// <summary>
	/// After this callback m_Controller stays null, so later purchase and restore clicks are
	/// refused with a log message.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
        LogUtil.Log("[TestInfo] Billing failed to initialize!");
		switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                LogUtil.LogError("[TestInfo] Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                LogUtil.Log("[TestInfo] Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                LogUtil.Log("[TestInfo] No products available for purchase!");
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Clears hasUserAction and hides the loading view before calling failure listeners, so the
	/// next click starts from a cleared state.
	/// </summary>
	public void OnPurchaseFailed(Product item, PurchaseFailureReason failureReason)
	{
        LogUtil.Log("[TestInfo] Purchase failed: " + item.definition.id);
        LogUtil.Log(failureReason);
        ReportError.Report(string.Format("IAP:OnPurchaseFailed,productID:{0}---{1}", item.definition.id, failureReason));
        hasUserAction = false;
		ShopLoadingView.Hide();
		if (purchaseFailAction != null)
			purchaseFailAction(failureReason);
	}

	/// <summary>
	/// Called by Unity IAP for every completed transaction, including ones not started by a click
	/// here. Each path returns Complete, so the store regards the transaction as finished and does
	/// not deliver it again, even when validation fails or granting throws.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
         LogUtil.Log("[TestInfo] 购买成功: " + e.purchasedProduct.definition.id);
         LogUtil.Log("[TestInfo] Receipt: " + e.purchasedProduct.receipt);
        ReportError.Report(string.Format("IAP:ProcessPurchase,productID:{0}", e.purchasedProduct.definition.id));
        ShopLoadingView.Hide();
        try
        {
            var bundleId = Application.identifier;

            // Validate throws on a receipt it cannot parse or verify, which sends control to the
            // catch below before anything is granted.
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), bundleId);
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
                LogUtil.Log ("[TestInfo] 校验成功 Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                LogUtil.Log ("[TestInfo] " + productReceipt.productID);
                    LogUtil.Log ("[TestInfo] " + productReceipt.purchaseDate);
                LogUtil.Log("[TestInfo] " + productReceipt.transactionID);
            }
        }
        catch (Exception exception)
        {
            LogUtil.Log("[TestInfo] 校验不成功:Invalid receipt, not unlocking content. " + exception);
            hasUserAction = false;
            ReportError.Report(string.Format("ProcessPurchase:{0}-{1}-{2}", e.purchasedProduct.definition.id, e.purchasedProduct.receipt, exception.Message));
            // Closes the invalid transaction without granting anything, and clears hasUserAction
            // so a later purchase is not treated as this click.
            return PurchaseProcessingResult.Complete;
        }
        try
        {
            // A throw while granting is reported but not rethrown, so the method still returns
            // Complete below.
            OnPurchaseSuccess(e.purchasedProduct);
        }
        catch (Exception ex)
        {
            ReportError.Report(string.Format("OnPurchaseSuccess:{0}-{1}", e.purchasedProduct.definition.id, ex.Message));
        }
        return PurchaseProcessingResult.Complete;
	}

    void Awake()
    {

        instance = this;

    }

    void OnDestroy()
    {
        
         instance = null;
    }

	// Use this for initialization
	void Start()
	{
        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);
        // Products with an App Store ID are registered under the shared id, mapped to id on Google
        // Play and id_ios on the App Store; products without one use the shared id on every store.
        foreach (var item in IAPConfig.itemList)
        {
            if (!string.IsNullOrEmpty(item.id_ios))
            {
                builder.AddProduct(item.id, item.type, new IDs() {
                    {item.id, GooglePlay.Name},
                    {item.id_ios, AppleAppStore.Name}
                });
            }
            else {
                builder.AddProduct(item.id, item.type);
            }
        }

        // Initialization completes asynchronously: OnInitialized or OnInitializeFailed reports the
        // result, and until then m_Controller is null.
        UnityPurchasing.Initialize(this, builder);
    }

	//Restore purchases previously made by this customer. Some platforms automatically restore purchases. Apple currently requires explicit purchase restoration for IAP.
	public void RestoreButtonClick()
    {
        LogUtil.LogError("[TestInfo] 开始restore");
        // This check also covers m_AppleExtensions, since OnInitialized sets both fields together.
        if (m_Controller == null)
        {
            LogUtil.LogError("[TestInfo] RestorePurchases FAIL.Purchasing is not initialized");
            return;
        }
        hasRestoreClicked = true;
        // Restored purchases come back through ProcessPurchase; OnTransactionsRestored only logs
        // whether the restore call succeeded.
        m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
}
	//购买成功后，transaction会被自动恢复，不会产生新的收据，如果不调用RestoreTransactions，不需要监听OnTransactionsRestored
	void OnTransactionsRestored(bool success)
	{
         LogUtil.Log("[TestInfo] Transactions restore:" + success);
	}


	//点击购买按钮
	public void PurchaseButtonClick(string productID,IAPPage page,IAPFrom iAPFrom)
	{
        LogUtil.LogError("[TestInfo] 开始购买:" + productID);
        ReportError.Report(string.Format("IAP:PurchaseButtonClick,productID:{0}", productID));
        // Set before the checks below, so it is raised even when the click is refused.
        ShopView.hasUserAction = true;
		if (m_Controller == null)
		{
            LogUtil.LogError("[TestInfo] Purchasing is not initialized");
            ShopMessageView.ShowMessage(MultiUtils.GetString("str_Purchasingun"));
			return;
		}
		// WithID returns null for an ID the controller does not know, and availableToPurchase is
		// false for products the store did not offer; both cases end the click before the loading
		// view appears.
		var item = m_Controller.products.WithID(productID);
		if (item == null)
		{
            LogUtil.LogError("[TestInfo] No product has id " + productID);
			return;
		}

		if (!item.availableToPurchase)
		{
            LogUtil.LogError("[TestInfo] Product is not available, id: " + productID);
            return;
		}
		// From here the loading view stays up until ProcessPurchase, OnPurchaseFailed or the app
		// regaining focus hides it.
		ShopLoadingView.Show();
		hasUserAction = true;
		// Stored before InitiatePurchase so the grant step reads this page and source when the
		// result arrives.
		this.iAPPage = page;
		this.iAPFrom = iAPFrom;
		m_Controller.InitiatePurchase(item);
	}

	/// <summary>
	/// Grants the product first, then calls success listeners only for click-started purchases, and
	/// then clears both flags for the next purchase.
	/// </summary>
	void OnPurchaseSuccess(Product product)
	{
        LogUtil.Log(string.Format("[TestInfo] 校验通过 OnPurchaseSuccess,hasUserAction:{0},product:{1}", hasUserAction, product.definition.id));
	    OnPurchaseSuccess(product, iAPPage, iAPFrom);
        if (hasUserAction)
        {
            if (purchaseSuccesAction != null)
                purchaseSuccesAction(product);
        }
		hasUserAction = false;
		hasRestoreClicked = false;
	}

    /// <summary>
    /// Any product, known or not, marks the player as paying, which also makes
    /// DiscountLogic.NeedShow false. No-ads products set the no-ads flag whether or not
    /// hasUserAction is true, but coins are added only when it is true; an unknown ID grants
    /// nothing else. For example "660_coins_no_ads_4_99" bought from the Shop page sets no-ads and
    /// adds 660 coins with a 1.2-second delay.
    /// </summary>
    public void OnPurchaseSuccess(Product product, IAPPage iAPPage, IAPFrom iAPFrom)
    {
        var packageName = "";
        int reward = 0;
            GameData.IsRechargeUser = true;
            switch (product.definition.id)
            {
                //去广告
                case "remove_ads_1_99":
                    GameData.SetNoAdHasBought();
                    LogUtil.LogError("[TestInfo] 给与 去广告 商品");
                    packageName = "remove_ads";
                    break;
                //240金币
                case "240_coins_1_99":
                    reward = 240;
                    packageName = "240";
                    break;
                    //240限时优惠金币
                case "240_coins_0_99_discount":
                    reward = 240;
                    packageName = "240sale";
                    break;
                    //660金币
                case "660_coins_4_99":
                    reward = 660;
                    packageName = "660";
                    break;
                    //660金币+去广告
                case "660_coins_no_ads_4_99":
                    GameData.SetNoAdHasBought();
                    reward = 660;
                    packageName = "660_no_ads";
                    LogUtil.LogError("[TestInfo] 给与 去广告 商品");
                    break;
                    //1440金币+去广告
                case "1440_coins_no_ads_9_99":
                    GameData.SetNoAdHasBought();
                    reward = 1440;
                    packageName = "1440_no_ads";
                    LogUtil.LogError("[TestInfo] 给与 去广告 商品");
                    break;
                    //1440金币
                case "1440_coins_9_99":
                    reward = 1440;
                    packageName = "1440";
                    break;
                    //3120金币
                case "3120_coins_19_99":
                    reward = 3120;
                    packageName = "3120";
                    break;
                    //3120金币+去广告
                case "3120_coins_no_ads_19_99":
                    GameData.SetNoAdHasBought();
                    reward = 3120;
                    packageName = "3120_no_ads";
                    LogUtil.LogError("[TestInfo] 给与 去广告 商品");
                    break;
                case "480_coins_1_99_discount":
                    reward = 480;
                    packageName = "480promotion";
                    break;
            }
            if (hasUserAction)
            {
                // The delay depends on the page stored at click time; for example a Promotion page
                // gives 0.5 seconds.
                var timeDelay = GetCoinDelayTime(iAPPage);
                if (reward > 0)
                {
                    GameData.GetPlayerData().AddCoin(reward, enCoinChangeType.shop, true, timeDelay);
                    LogUtil.LogError("[TestInfo] 给与 " + reward + "金币 商品");
                }
            }
    }

    /// <summary>
    /// Promotion gives 0.5 seconds, Shop gives 1.2, and any other page gives 0.
    /// </summary>
    public static float GetCoinDelayTime(IAPPage source)
    {
        var timeDelay = 0.0f;
        if (source == IAPPage.Promotion)
        {
            timeDelay = 0.5f;
        }
        else if (source == IAPPage.Shop)
        {
            timeDelay = 1.2f;
        }
        return timeDelay;
    }

    /// <summary>
    /// Returns an empty array before initialization, so callers can loop over the result without a
    /// null check.
    /// </summary>
    public Product[] AllProducts()
    {
        if (m_Controller != null) {
            return m_Controller.products.all;
        }
        return new Product[0];
    }

    /// <summary>
    /// Removing a pair needs the same delegate instances passed to UnRegisterPurchaseEvent.
    /// </summary>
    public void RegisterPurchaseEvent(Action<Product> successAction, Action<PurchaseFailureReason> failAction) {
        purchaseSuccesAction += successAction;
        purchaseFailAction += failAction;
    }

    public void UnRegisterPurchaseEvent(Action<Product> successAction, Action<PurchaseFailureReason> failAction) {
        purchaseSuccesAction -= successAction;
        purchaseFailAction -= failAction;
    }

    #region 特价 限时 活动
    /// <summary>
    /// Returns false with a zero span when the server shop settings are missing or either sale time
    /// is empty. Inside the window from saleBegin up to but not including saleOver it returns true
    /// with the time left; for example a sale ending at 18:00 checked at 15:30 gives 2 hours 30
    /// minutes. Convert.ToDateTime throws on a time string it cannot parse.
    /// </summary>
    public static bool IsDuringShopPoro(out TimeSpan timeSpan)
    {
        shopSettings shopsettings = MonoSingleton<ServerConfig>.Instance.ServerData.shopSettings;
        if (shopsettings == null || string.IsNullOrEmpty(shopsettings.saleBegin) || string.IsNullOrEmpty(shopsettings.saleOver))
        {
            timeSpan = TimeSpan.Zero;
            return false;
        }
        DateTime beginTime = System.Convert.ToDateTime(shopsettings.saleBegin);
        DateTime endTime = System.Convert.ToDateTime(shopsettings.saleOver);
        DateTime nowDate = DateTime.Now;
        if (nowDate >= beginTime && nowDate < endTime)
        {
            timeSpan = endTime - nowDate;
            return true;
        }
        else {
            timeSpan = TimeSpan.Zero;
            return false;
        }
    }

    /// <summary>
    /// Reads the same saleBegin and saleOver fields with the same comparison as IsDuringShopPoro,
    /// so the two return equal results at the same moment.
    /// </summary>
    public static bool IsDuringNewPlayerPoro(out TimeSpan timeSpan)
    {
        shopSettings shopsettings = MonoSingleton<ServerConfig>.Instance.ServerData.shopSettings;
        if (shopsettings == null || string.IsNullOrEmpty(shopsettings.saleBegin) || string.IsNullOrEmpty(shopsettings.saleOver))
        {
            timeSpan = TimeSpan.Zero;
            return false;
        }
        DateTime beginTime = System.Convert.ToDateTime(shopsettings.saleBegin);
        DateTime endTime = System.Convert.ToDateTime(shopsettings.saleOver);
        DateTime nowDate = DateTime.Now;
        if (nowDate >= beginTime && nowDate < endTime)
        {
            timeSpan = endTime - nowDate;
            return true;
        }
        else {
            timeSpan = TimeSpan.Zero;
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Hides the loading view each time the app regains focus, so it does not stay on screen when
    /// no purchase callback arrives.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            ShopLoadingView.Hide();
        }
    }
    #endregion
}
