/// <summary>
/// Where a share started; the int value goes to the share link, numbered as ShareManager.shareFrom.
/// </summary>
public enum enShareType
{
    levelpass = 1,
    askfriend = 2,
    setting = 3
}
