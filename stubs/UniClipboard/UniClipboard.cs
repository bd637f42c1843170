// Stand-in for the clipboard plug-in (UniClipboard): keeps the copied text
public class UniClipboard
{
    static string text = string.Empty;

    public static void SetText(string value)
    {
        text = value;
    }

    public static string GetText()
    {
        return text;
    }
}
