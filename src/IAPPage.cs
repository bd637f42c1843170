/// <summary>
/// The page a purchase was made on.
/// </summary>
public enum IAPPage
{
    Shop,
    Promotion
}
