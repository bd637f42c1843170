using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// The levels of the current section: done, the next one, and those not yet open.
/// </summary>
public class LevelSelectView : AnimateView
{
    public Text title;
    public Transform content;
    public GameObject levelItemPrefab;

    List<GameObject> caches = new List<GameObject>();

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        Clear();
        ResponseSection section = LevelManager.getCurrentSection();
        title.text = section.Name;
        int progress = LevelManager.getProgress(section.Id);
        for (int i = 0; i < section.Count; i++)
        {
            var go = GameObject.Instantiate(levelItemPrefab);
            caches.Add(go);
            go.name = (i + 1).ToString();
            go.transform.SetParent(content);
            go.transform.localScale = Vector3.one;
            go.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
            go.transform.Find("done").gameObject.SetActive(i < progress);
            go.transform.Find("lock").gameObject.SetActive(i > progress);
            int level = i;
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnLevelClicked(level);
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

    /// <summary>
    /// Plays a done level or the next one; later levels are not open yet.
    /// </summary>
    public void OnLevelClicked(int level)
    {
        if (level > LevelManager.getProgress(LevelManager.currentSection))
        {
            return;
        }
        LevelManager.playGame(LevelManager.gameType, LevelManager.currentSection, level);
    }

    public void OnBackClicked()
    {
        Singleton<ContextManager>.Instance.Pop(UIType.LevelSelectView, true);
        Singleton<ContextManager>.Instance.Push(new SectionSelectContext());
    }
}
