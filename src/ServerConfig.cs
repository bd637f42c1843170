/// <summary>
/// The server's settings as PatchManager last saved them ("pb_data", protobuf), else the bundled
/// ones; read once, on first use.
/// </summary>
public class ServerConfig : MonoSingleton<ServerConfig>
{
    public const string CONFIG_NAME = "pb_data";

    ServerData mServerData;

    public ServerData ServerData
    {
        get
        {
            if (mServerData == null)
            {
                mServerData = ProtobufHelper.DeserializeObject<ServerData>(MonoSingleton<ResourceLoader>.Instance.LoadConfig(CONFIG_NAME));
            }
            return mServerData;
        }
    }

    public ServerData GetServerData()
    {
        return ServerData;
    }
}
