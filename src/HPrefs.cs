using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Typed values in PlayerPrefs: a string is kept as it is, any other value as JSON.
/// </summary>
public static class HPrefs
{
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static T GetValue<T>(string key)
    {
        return GetValue(key, default(T));
    }

    public static T GetValue<T>(string key, T defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        string value = PlayerPrefs.GetString(key);
        if (typeof(T) == typeof(string))
        {
            return (T)(object)value;
        }
        return JsonConvert.DeserializeObject<T>(value);
    }

    public static void SetValue<T>(string key, T value)
    {
        string text = value as string;
        PlayerPrefs.SetString(key, text ?? JsonConvert.SerializeObject(value));
    }
}
