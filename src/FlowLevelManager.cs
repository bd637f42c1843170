/// <summary>
/// Level manager of the FLOW mode, whose gameplay is not in this code: playing a level loads the
/// mode's scene.
/// </summary>
public class FlowLevelManager : ILevelManager
{
    public void playGame(int section, int level)
    {
        PelvavikSceneManager.LoadSceneAsync("Flow", true);
    }
}
