/*
 * Builds a support email and hands it to the device's mail client as a mailto: URL opened with
 * Application.OpenURL. ContactUs fixes the recipient and a subject made of the product name, app
 * version and OS label. getDefaultContent gathers app and device details that a caller can pass as
 * the body.
 */
using System;
using System.Text;
using UnityEngine;

public class EmailUtil
{
    public static void ContactUs(string content)
    {
        string email = "pb_support@puzzle-studio.example";

        // The OS label is fixed text and is not read from the device.
        string os = "Android";

        string subject = "PuzzleBox V" + Application.version + " " + os;

        SendEmail(email, subject, content);
    }

    public static void SendEmail(string email, string subject, string body)
    {
        subject = MyEscapeURL(subject);
        body = MyEscapeURL(body);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static string getDefaultContent()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("--------------------------");
        sb.AppendLine("Please don't delete the important info below!");

        sb.AppendLine("Version=" + Application.version + " native=13");
        sb.AppendLine("UDID=" + SystemInfo.deviceUniqueIdentifier);
        sb.AppendLine("os Ver=" + SystemInfo.operatingSystem);
        sb.AppendLine("Model=" + SystemInfo.deviceModel);

        // Only the whole-hour part of the offset is kept, so an offset of +5:30 gives hour 5.
        int hour = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours;
        string sign = string.Empty;
        if (hour > 0)
        {
            sign = "+";
        }
        else if (hour < 0)
        {
            sign = "-";
        }
        // An offset of 8 hours gives "GMT+0800(CST)", one of -5 hours "GMT-0500(CST)".
        string timeZone = "GMT" + sign + Math.Abs(hour).ToString("00") + "00(CST)";
        sb.AppendLine("TimeZone=" + timeZone);

        sb.AppendLine("Screen=" + Screen.width + "x" + Screen.height);
        sb.AppendLine("Language=" + Application.systemLanguage);
        return sb.ToString();
    }
}
