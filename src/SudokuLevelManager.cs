/// <summary>
/// Level manager of the SUDOKU mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene.
/// </summary>
public class SudokuLevelManager : ILevelManager
{
    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync("Sudoku", true);
    }
}
