/// <summary>
/// How the launch-time update ended.
/// </summary>
public enum enPatchState
{
    Failed,
    Success
}
