/*
 * Holds the level tool's list of levels and which of them are selected, and switches between the
 * list panel and the editor panel. modifyItem records the target position and opens the editor,
 * the editor's save goes through modifyComplete, and modifyBack returns to the list and redraws
 * it. Chapter files are read and written as JSON under the app's persistent data path, named by
 * the number typed into chapterCount.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡工具的关卡列表: 新建或修改关卡, 选中的关卡存成一个章节文件(和章节数据同一格式),
/// 也可以读回来.
/// </summary>
public class TangramLevelSelector : MonoBehaviour
{
    public static TangramLevelSelector instance;

    public LoopVerticalScrollRect ScrollList;
    public List<LevelData> levels = new List<LevelData>();
    // Positions in levels, not level objects.
    public List<int> selectedIndex = new List<int>();
    // The level the editor is changing; levels.Count for a new one.
    public int modifyIndex;

    public GameObject panelSelector, panelModify;
    public Text chapterCount;
    public Text selectedCount;
    public Text toast;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        refreshSelectedCount();
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void refreshSelectedCount()
    {
        selectedCount.text = "" + selectedIndex.Count;
    }

    public void newItem()
    {
        modifyItem(levels.Count);
    }

    public void modifyItem(int idx)
    {
        modifyIndex = idx;
        panelSelector.SetActive(false);
        panelModify.SetActive(true);
    }

    /// <summary>
    /// The editor's save: replaces the level being changed, or adds a new one (selected). The list
    /// keeps a copy as saved, apart from the editor's pieces.
    /// </summary>
    public void modifyComplete(LevelData levelData)
    {
        // The JSON round trip makes the copy; private piece fields such as the drawn points are
        // not serialized by JsonUtility, so they are not kept.
        levelData = JsonUtility.FromJson<LevelData>(JsonUtility.ToJson(levelData));
        if (modifyIndex < levels.Count)
        {
            levels[modifyIndex] = levelData;
        }
        else
        {
            levels.Add(levelData);
            // Here modifyIndex equals the old levels.Count, so it is the new level's position, and
            // a new level starts out selected.
            selectedIndex.Add(modifyIndex);
            refreshSelectedCount();
        }
        ScrollList.totalCount = levels.Count;
    }

    public void modifyBack()
    {
        panelSelector.SetActive(true);
        panelModify.SetActive(false);
        ScrollList.RefillCells(0);
    }

    private string chapterPath()
    {
        // int.Parse throws if chapterCount does not hold a whole number; for example "3" gives
        // tangram_section_3.json.
        return Path.Combine(Application.persistentDataPath, "tangram_section_" + int.Parse(chapterCount.text) + ".json");
    }

    public void loadData()
    {
        string path = chapterPath();
        if (!File.Exists(path))
        {
            showToast("本地没有该章节数据");
            return;
        }

        // Replaces the whole list, including levels that were never saved, and then every loaded
        // level is marked selected.
        levels = JsonUtility.FromJson<BaseLevelList<LevelData>>(File.ReadAllText(path)).list;
        selectedIndex.Clear();
        for (int i = 0; i < levels.Count; i++)
        {
            selectedIndex.Add(i);
        }
        ScrollList.totalCount = levels.Count;
        ScrollList.RefillCells(0);
        refreshSelectedCount();
    }

    /// <summary>
    /// Saves the selected levels in list order.
    /// </summary>
    public void save()
    {
        BaseLevelList<LevelData> chapter = new BaseLevelList<LevelData>();
        chapter.list = new List<LevelData>();
        for (int i = 0; i < levels.Count; i++)
        {
            // Walking levels instead of selectedIndex keeps list order, whatever order the levels
            // were selected in.
            if (selectedIndex.Contains(i))
            {
                chapter.list.Add(levels[i]);
            }
        }
        File.WriteAllText(chapterPath(), JsonUtility.ToJson(chapter));
        showToast("保存成功");
    }

    public void showToast(string msg)
    {
        toast.text = msg;
        // Cancelling any pending hide first lets each new toast stay for its full two seconds.
        CancelInvoke("cancelToast");
        Invoke("cancelToast", 2);
    }

    public void cancelToast()
    {
        toast.text = string.Empty;
    }
}
