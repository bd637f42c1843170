/// <summary>
/// Where a share started; the int value goes to the share link.
/// </summary>
public enum enShareType
{
    levelpass,
    askfriend,
    setting
}
