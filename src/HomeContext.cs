/*
 * Context that opens HomeView by passing its UIType to BaseContext.
 */
using Pelvavik;

public class HomeContext : BaseContext
{
    public HomeContext() : base(UIType.HomeView)
    {
    }
}
