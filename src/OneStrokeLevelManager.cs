/// <summary>
/// Level manager of the ONESTROKE mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene.
/// </summary>
public class OneStrokeLevelManager : ILevelManager
{
    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync("OneStroke", true);
    }
}
