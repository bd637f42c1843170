/*
 * Context that makes ContextManager push and pop the DiscountView.
 */
using Pelvavik;

public class DiscountContext : BaseContext
{
    public DiscountContext() : base(UIType.DiscountView)
    {
    }
}
