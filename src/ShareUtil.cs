/// <summary>
/// Opens the device's share sheet with a text, an image file and a link.
/// </summary>
public class ShareUtil
{
    public static void ShareNative(string text, string imagePath, string url, string subject)
    {
        NativeShare.Share(text, imagePath, url, subject);
    }
}
