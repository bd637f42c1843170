/*
 * Opens LevelSelectView; the view reads its section from LevelManager, so nothing is carried here.
 */
using Pelvavik;

public class LevelSelectContext : BaseContext
{
    public LevelSelectContext() : base(UIType.LevelSelectView)
    {
    }
}
