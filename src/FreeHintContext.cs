/*
 * Context that opens FreeHintView by passing its UIType to BaseContext.
 */
using Pelvavik;

public class FreeHintContext : BaseContext
{
    public FreeHintContext() : base(UIType.FreeHintView)
    {
    }
}
