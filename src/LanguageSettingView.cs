using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// The languages by their own names; the current one is marked and choosing one switches to it.
/// </summary>
public class LanguageSettingView : AnimateView
{
    public Transform content;
    public GameObject languageItemPrefab;

    List<GameObject> caches = new List<GameObject>();

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        Clear();
        var manager = MonoSingleton<LanguagesManager>.Instance;
        foreach (enLanguage language in System.Enum.GetValues(typeof(enLanguage)))
        {
            var go = GameObject.Instantiate(languageItemPrefab);
            caches.Add(go);
            go.name = language.ToString();
            go.transform.SetParent(content);
            go.transform.localScale = Vector3.one;
            go.transform.Find("Text").GetComponent<Text>().text = Localization.GetLoacalDisplayName(language);
            go.transform.Find("selected").gameObject.SetActive(manager.GetLanguageType(manager.LanguageType) == language);
            string name = go.name;
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnLanguageClicked(name);
            });
        }
        base.OnEnter(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        Clear();
        SetActive(false);
    }

    void Clear()
    {
        foreach (var item in caches)
        {
            GameObject.Destroy(item);
        }
        caches.Clear();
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
