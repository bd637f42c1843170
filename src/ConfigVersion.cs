/*
 * Holds a pair of config version numbers, one for the game and one for the server, kept on disk as
 * the UTF-8 text "game|server" and read back by splitting on '|'. Initialize runs once per
 * process. It compares the cached copy against the bundled resource copy, both loaded through
 * ResourceLoader, and deletes the cache file when either bundled number is higher.
 * GetConfigVersion parses whatever ResourceLoader.LoadConfig returns. Save writes the same text
 * format to the Resources folder in the editor and to the persistent cache file elsewhere. The
 * protobuf attributes let the same two fields also be serialized with protobuf-net.
 */
using System;
using System.IO;
using ProtoBuf;
using UnityEngine;
using System.Text;

[ProtoContract]
public class ConfigVersion
{
    private static bool _isInitialized = false;
    /// <summary>
    /// Built from Application.dataPath, so it points into the project's Resources folder; Save
    /// writes here only when running in the editor.
    /// </summary>
    private static readonly string EditorResFullname = Path.Combine(Application.dataPath+Path.DirectorySeparatorChar+ "Resources" + Path.DirectorySeparatorChar, FileName + ResFileExtension);
    /// <summary>
    /// The cache copy sits under persistentDataPath in a Data folder with the .data extension;
    /// Initialize deletes this file and Save writes it outside the editor.
    /// </summary>
    private static readonly string CacheFullname = Path.Combine(Application.persistentDataPath + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar, FileName + CacheFileExtension);

    //For pb
    [ProtoMember(1)]
    public int GameConfigVersion;
    [ProtoMember(2)]
    public int ServerConfigVersion;

    private const string FileName = "configversion";
    private const string ResFileExtension = ".bytes";
    private const string CacheFileExtension = ".data";

    private static ConfigVersion StringToConfigVersion(string strCv)
    {
        if (string.IsNullOrEmpty(strCv))
        {
            return null;
        }
        ConfigVersion cv = new ConfigVersion();
        // RemoveEmptyEntries lets "12||7" still yield two values; index 0 becomes the game version
        // and index 1 the server version, so "12|7" gives 12 and 7.
        string[] vals = strCv.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

        cv.GameConfigVersion = Convert.ToInt32(vals[0]);
        cv.ServerConfigVersion = Convert.ToInt32(vals[1]);
        return cv;
    }

    private static ConfigVersion BytesToConfigVersion(byte[] data)
    {
        if (data == null || data.Length<=0)
        {
            return null;
        }

        return StringToConfigVersion(Encoding.UTF8.GetString(data));
    }

    public static void Initialize()
    {
        if (_isInitialized)
        {
            return;
        }
        // The flag is set before anything is loaded, so a second call returns at once even when
        // the first one returned early.
        _isInitialized = true;

        byte[] bytes = ResourceLoader.Instance.LoadConfigFromCache(FileName);
        byte[] bytesRes = ResourceLoader.Instance.LoadConfigFromResource(FileName);
        // With no cached copy there is nothing stale to remove, so the bundled file stays in use.
        if (bytes == null || bytes.Length <= 0)
        {//不存在本地数据
            return;
        }
        ConfigVersion cvCache = BytesToConfigVersion(bytes);
        ConfigVersion cvRes = BytesToConfigVersion(bytesRes);
        if (cvCache == null)
        {
            return;
        }
        // A rise in either number counts: cache "4|9" against bundled "5|2" deletes the cache
        // because 5 > 4, even though the server number went down.
        bool isChanged = cvRes.GameConfigVersion > cvCache.GameConfigVersion || cvRes.ServerConfigVersion > cvCache.ServerConfigVersion;
        if (!isChanged)
        {
            return;
        }
        Debug.LogError("删除本地版本文件");
        try
        {
            File.Delete(CacheFullname);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    public void Save()
    {
        string content = this.ToString();
        string fileName = Application.isEditor ? EditorResFullname : CacheFullname;
        File.WriteAllText(fileName, content);
    }

    public static ConfigVersion GetConfigVersion()
    {
        ConfigVersion cv = new ConfigVersion();
        try
        {
            // An empty or null result keeps the default instance with both versions at 0; any
            // exception is logged and the method returns null.
            byte[] bytes = ResourceLoader.Instance.LoadConfig(FileName);

            if (bytes != null && bytes.Length > 0)
            {
                cv = StringToConfigVersion(System.Text.Encoding.UTF8.GetString(bytes));
            }
        }
        catch (Exception e)
        {
            LogUtil.LogError(e);
            return null;
        }

        return cv;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        ConfigVersion cv = obj as ConfigVersion;
        // Equality looks only at the two version numbers, so two separately parsed copies of
        // "12|7" are equal.
        return cv != null && (cv.GameConfigVersion == this.GameConfigVersion && cv.ServerConfigVersion == this.ServerConfigVersion);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("{0}|{1}", GameConfigVersion, ServerConfigVersion);
    }
}
