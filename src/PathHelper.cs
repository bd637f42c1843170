using System.IO;
using UnityEngine;

/// <summary>
/// Where configs and section files are kept: the device cache under
/// &lt;persistentDataPath&gt;/Data/ ("&lt;name&gt;.data" for configs, which ResourceLoader.LoadConfig reads
/// first), the editor's copies under Assets/Resources/.
/// </summary>
public static class PathHelper
{
    private const string PB_DATA_FILENAME = "pb_data";
    private const string PB_GAME_FILENAME = "pb_game";

    private static string CACHE_DATA_PATH
    {
        get { return Path.Combine(Application.persistentDataPath, "Data"); }
    }

    private static string RES_DATA_PATH
    {
        get { return Path.Combine(Application.dataPath, "Resources"); }
    }

    /// <summary>Server settings (protobuf ServerData), device cache.</summary>
    public static string PB_CACHE_DATA_FILEPATH
    {
        get { return GetCacheConfigFullName(PB_DATA_FILENAME); }
    }

    /// <summary>Game catalogue (protobuf ResponseGames), device cache.</summary>
    public static string PB_CACHE_GAME_DATA_FILEPATH
    {
        get { return GetCacheConfigFullName(PB_GAME_FILENAME); }
    }

    public static string PB_RES_DATA_FILEPATH_WITHEXTENSION
    {
        get { return Path.Combine(RES_DATA_PATH, PB_DATA_FILENAME + ".bytes"); }
    }

    public static string PB_RES_GAME_FILEPATH_WITHEXTENSION
    {
        get { return Path.Combine(RES_DATA_PATH, PB_GAME_FILENAME + ".bytes"); }
    }

    public static string GetCacheConfigFullName(string name)
    {
        return Path.Combine(CACHE_DATA_PATH, name + ".data");
    }

    /// <summary>
    /// "http://host/a/b/tangram_1.bytes?v=2" gives "tangram_1.bytes".
    /// </summary>
    public static string GetFileNameFromUrl(string url)
    {
        int query = url.IndexOf('?');
        if (query >= 0)
        {
            url = url.Substring(0, query);
        }
        return url.Substring(url.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// The name that Resources.Load finds the bundled copy by, e.g. "tangram_1".
    /// </summary>
    public static string GetFileNameWithoutExtensionFromUrl(string url)
    {
        return Path.GetFileNameWithoutExtension(GetFileNameFromUrl(url));
    }

    public static string GetCacheFullNameFromUrl(string url)
    {
        return Path.Combine(CACHE_DATA_PATH, GetFileNameFromUrl(url));
    }

    public static string GetResFullNameFromUrl(string url)
    {
        return Path.Combine(RES_DATA_PATH, GetFileNameFromUrl(url));
    }
}
