/// <summary>
/// The game's distribution channels; Official is the only member.
/// </summary>
public enum enGameChannel
{
    Official
}
