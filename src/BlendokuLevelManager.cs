/// <summary>
/// Level manager of the BLENDOKU mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene.
/// </summary>
public class BlendokuLevelManager : ILevelManager
{
    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync("Blendoku", true);
    }
}
