/*
 * Each time the view is entered, it rebuilds one row per enLanguage value and names the row by the
 * enum name. A click parses that name back with ToEnum, hands it to LanguagesManager and closes
 * the view.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// The languages by their own names; the current one is marked and choosing one switches to it.
/// </summary>
public class LanguageSettingView : ItemListView
{
    public GameObject languageItemPrefab;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        Clear();
        var manager = MonoSingleton<LanguagesManager>.Instance;
        foreach (enLanguage language in System.Enum.GetValues(typeof(enLanguage)))
        {
            var go = AddItem(languageItemPrefab, language.ToString());
            go.transform.Find("Text").GetComponent<Text>().text = Localization.GetLocalDisplayName(language);
            // The saved code goes through GetLanguageType, so an unknown saved code marks English
            // as current.
            go.transform.Find("selected").gameObject.SetActive(manager.GetLanguageType(manager.LanguageType) == language);
            // Copied into a local so that each listener captures its own row's name.
            string name = go.name;
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnLanguageClicked(name);
            });
        }
        base.OnEnter(context);
    }

    public void OnLanguageClicked(string language)
    {
        MonoSingleton<LanguagesManager>.Instance.SetLanguage(language.ToEnum<enLanguage>());
        UIPopSelf();
    }

    public void OnBtnBackClicked()
    {
        UIPopSelf();
    }
}
