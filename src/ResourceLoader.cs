using System.IO;
using UnityEngine;

/// <summary>
/// Config files by name: the cached copy (PathHelper.GetCacheConfigFullName) first, else the one
/// bundled in Resources.
/// </summary>
public class ResourceLoader : MonoSingleton<ResourceLoader>
{
    public byte[] LoadConfig(string name)
    {
        byte[] bytes = LoadConfigFromCache(name);
        if (bytes == null || bytes.Length <= 0)
        {
            bytes = LoadConfigFromResource(name);
        }
        return bytes;
    }

    public byte[] LoadConfigFromCache(string name)
    {
        string path = PathHelper.GetCacheConfigFullName(name);
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    public byte[] LoadConfigFromResource(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>(name);
        return asset == null ? null : asset.bytes;
    }
}
