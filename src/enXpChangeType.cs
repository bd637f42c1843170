/// <summary>
/// Where experience came from.
/// </summary>
public enum enXpChangeType
{
    game
}
