/*
 * Context that opens FacebookFollowView by passing its UIType to BaseContext.
 */
using Pelvavik;

public class FaceboolFollowContext : BaseContext
{
    public FaceboolFollowContext() : base(UIType.FacebookFollowView)
    {
    }
}
