/// <summary>
/// Level manager of the FILL mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene.
/// </summary>
public class FillLevelManager : ILevelManager
{
    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync("Fill", true);
    }
}
