using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Localised text by key from the string tables Resources "Language/&lt;code&gt;" (JSON, key to text).
/// A key missing from the current language's table is taken from English, else the key is shown.
/// </summary>
public static class MultiUtils
{
    private static readonly Dictionary<enLanguage, Dictionary<string, string>> tables = new Dictionary<enLanguage, Dictionary<string, string>>();

    public static string GetString(string key)
    {
        LanguagesManager manager = MonoSingleton<LanguagesManager>.Instance;
        string text;
        if (GetTable(manager.GetLanguageType(manager.LanguageType)).TryGetValue(key, out text)
            || GetTable(enLanguage.en).TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    private static Dictionary<string, string> GetTable(enLanguage language)
    {
        Dictionary<string, string> table;
        if (!tables.TryGetValue(language, out table))
        {
            TextAsset asset = Resources.Load<TextAsset>("Language/" + language);
            table = asset == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            tables[language] = table;
        }
        return table;
    }
}
