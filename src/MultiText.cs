using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the localised text of its key in the Text on its object, again whenever the language
/// changes. A fixed text (already formatted from the key) is kept as it is.
/// </summary>
public class MultiText : MonoBehaviour
{
    [SerializeField]
    private string key;

    private string fixedText;

    private void OnEnable()
    {
        MonoSingleton<LanguagesManager>.Instance.OnLanguageChangedEvent += OnLanguageChanged;
        Refresh();
    }

    private void OnDisable()
    {
        if (!LanguagesManager.isQuit)
        {
            MonoSingleton<LanguagesManager>.Instance.OnLanguageChangedEvent -= OnLanguageChanged;
        }
    }

    public void SetKey(string key)
    {
        this.key = key;
        fixedText = null;
        Refresh();
    }

    public void SetFixedText(string key, string text)
    {
        this.key = key;
        fixedText = text;
        Refresh();
    }

    private void OnLanguageChanged(enLanguage oldLanguage, enLanguage newLanguage)
    {
        Refresh();
    }

    private void Refresh()
    {
        if (!string.IsNullOrEmpty(key))
        {
            GetComponent<Text>().text = fixedText ?? MultiUtils.GetString(key);
        }
    }
}
