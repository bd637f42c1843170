/*
 * Static wrappers that pass objects and JSON strings straight to Newtonsoft's JsonConvert with its
 * default settings.
 */
using Newtonsoft.Json;

public static class JsonHelper
{
    public static string SerializeObject(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    public static T DeserializeObject<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }
}
