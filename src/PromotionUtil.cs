/// <summary>
/// State of the cross-promotion dialog shown last.
/// </summary>
public class PromotionUtil
{
    public static PromotionUtil instance = new PromotionUtil();

    /// <summary>
    /// When the dialog was shown: milliseconds since 1970-01-01 UTC, as a string.
    /// </summary>
    public string timeStamp;
}
