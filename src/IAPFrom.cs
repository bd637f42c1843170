/// <summary>
/// What opened the shop.
/// </summary>
public enum IAPFrom
{
    other
}
