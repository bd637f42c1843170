/// <summary>
/// Records what the player does with the cross-promotion dialog.
/// </summary>
public class PromotionPost
{
    public const string EVENT_TYPE_SHOW = "show";
    public const string EVENT_TYPE_CLICK = "click";
    public const string EVENT_TYPE_CLOSE = "close";

    public static void postPromotionLogData(string eventType)
    {
        LogUtil.Log(string.Format("promotion:{0},timeStamp:{1}", eventType, PromotionUtil.instance.timeStamp));
    }
}
