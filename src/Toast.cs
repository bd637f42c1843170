/// <summary>
/// A short message for the player; it is logged and kept as the last message shown.
/// </summary>
public static class Toast
{
    public static string LastText { get; private set; }

    public static void showToast(string text)
    {
        LastText = text;
        LogUtil.Log("[Toast] " + text);
    }
}
