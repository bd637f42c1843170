/// <summary>
/// Implemented by objects that are told when the application quits.
/// </summary>
public interface iApplicationListener
{
    void OnApplicationQuit();
}
