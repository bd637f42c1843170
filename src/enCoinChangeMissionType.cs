/// <summary>
/// The mission a mission coin reward came from.
/// </summary>
public enum enCoinChangeMissionType
{
    nothing
}
