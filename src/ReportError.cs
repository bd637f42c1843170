/// <summary>
/// Errors worth reporting; there is no report server, so they go to the error log.
/// </summary>
public static class ReportError
{
    public static void Report(string message)
    {
        LogUtil.LogError("[Report] " + message);
    }
}
