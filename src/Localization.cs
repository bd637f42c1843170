/// <summary>
/// Language names as their speakers write them, from the string table keys "lang_&lt;code&gt;".
/// </summary>
public static class Localization
{
    public static string GetLocalDisplayName(enLanguage language)
    {
        return MultiUtils.GetString("lang_" + language);
    }
}
