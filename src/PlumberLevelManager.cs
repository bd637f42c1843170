/// <summary>
/// Level manager of the PLUMBER mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene.
/// </summary>
public class PlumberLevelManager : ILevelManager
{
    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync("Plumber", true);
    }
}
