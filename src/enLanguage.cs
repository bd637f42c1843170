/// <summary>
/// The languages with a string table; the name is the language code ("en"), the key of
/// Resources "Language/&lt;code&gt;" and of the catalogue's per-language names.
/// </summary>
public enum enLanguage
{
    en,
    zh,
}
