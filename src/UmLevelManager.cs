/// <summary>
/// Level manager of the ESCAPE mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene.
/// </summary>
public class UmLevelManager : ILevelManager
{
    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync("Escape", true);
    }
}
