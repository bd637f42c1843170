/// <summary>
/// Parameter names of the analytics events.
/// </summary>
public static class AnalysisKey
{
    public const string From = "From";
    public const string State = "State";
}
