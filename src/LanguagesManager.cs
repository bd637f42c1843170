using System;

/// <summary>
/// The player's language, kept in HPrefs; changing it tells OnLanguageChangedEvent (old, new).
/// </summary>
public class LanguagesManager : MonoSingleton<LanguagesManager>
{
    private const string KEY_LANGUAGE = "KEY_LANGUAGE";

    public event Action<enLanguage, enLanguage> OnLanguageChangedEvent;

    /// <summary>
    /// The saved language code, English until one is chosen.
    /// </summary>
    public string LanguageType
    {
        get { return HPrefs.GetValue(KEY_LANGUAGE, enLanguage.en.ToString()); }
    }

    /// <summary>
    /// The language of a code; an unknown code gives English.
    /// </summary>
    public enLanguage GetLanguageType(string languageType)
    {
        enLanguage language;
        return Enum.TryParse(languageType, out language) ? language : enLanguage.en;
    }

    public void SetLanguage(enLanguage language)
    {
        enLanguage oldLanguage = GetLanguageType(LanguageType);
        if (oldLanguage == language)
        {
            return;
        }
        HPrefs.SetValue(KEY_LANGUAGE, language.ToString());
        if (OnLanguageChangedEvent != null)
        {
            OnLanguageChangedEvent(oldLanguage, language);
        }
    }
}
