// Stand-in for the device's native share sheet: writes what would be shared to the log
using UnityEngine;

public static class NativeShare
{
    public static void Share(string text, string imagePath, string url, string subject)
    {
        Debug.Log("[share] text=" + text + " image=" + imagePath + " url=" + url + " subject=" + subject);
    }
}
