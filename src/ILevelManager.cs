/// <summary>
/// Contract for a mode's level manager: playGame starts a level of a section.
/// </summary>
public interface ILevelManager
{
    void playGame(int section, int level);
}
