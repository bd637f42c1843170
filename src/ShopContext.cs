/*
 * Opens the shop view, carrying the IAPFrom that ShopView hands its items.
 */
using Pelvavik;

public class ShopContext : BaseContext
{
    public IAPFrom iAPFrom;

    public ShopContext(IAPFrom iAPFrom) : base(UIType.ShopView)
    {
        this.iAPFrom = iAPFrom;
    }
}
