using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// The levels of the current section: done, the next one, and those not yet open.
/// </summary>
public class LevelSelectView : ItemListView
{
    public Text title;
    public GameObject levelItemPrefab;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        Clear();
        ResponseSection section = LevelManager.getCurrentSection();
        title.text = section.Name;
        int progress = LevelManager.getProgress(section.Id);
        for (int i = 0; i < section.Count; i++)
        {
            var go = AddItem(levelItemPrefab, (i + 1).ToString());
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
