/*
 * Opens TestInfoView and carries no data of its own.
 */
using Pelvavik;

public class TestInfoContext : BaseContext
{
    public TestInfoContext() : base(UIType.TestInfoView)
    {
    }
}
