/// <summary>
/// The settings request's answer; data is null when the settings are up to date.
/// </summary>
public class ServerConfigResponse
{
    public ServerData data;
}
