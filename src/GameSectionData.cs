/*
 * Saved progress for one section: the highest completed level id, stored under JSON key "l", plus
 * the Levels list it can be rebuilt from. The id only moves upward, and PreviewLevels, which is
 * not serialized, records each id it was raised to since this object was created.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class GameSectionData : baseStringData
{
    public int Id;
    [JsonProperty("Levels")]
    List<int> Levels;
    [JsonProperty("l")]
    int LastCompletedLevelId = -1;
    [JsonIgnore]
    List<int> PreviewLevels = new List<int>();

    #region 数据兼容处理

    private int GetLastCompletedLevelIdFromOldData()
    {
        int lastLevelId = -1;
        if (Levels != null && Levels.Count > 0)
        {
            foreach (var levelId in Levels)
            {
                if (levelId > lastLevelId)
                    lastLevelId = levelId;
            }
        }
        return lastLevelId;
    }
    #endregion

    public GameSectionData()
    {
    }

    public GameSectionData(int sectionId, List<int> levels)
    {
        this.Id = sectionId;
        this.Levels = levels;
        Init();
    }
    public int GetLastCompletedLevelId()
    {
        return this.LastCompletedLevelId;
    }

    public bool SetLastCompletedLevelId(int id)
    {
        // Returns true only when id exceeds the stored value; an equal or lower id changes
        // nothing.
        bool raised = this.LastCompletedLevelId < id;
        if (raised)
        {
            this.LastCompletedLevelId = id;
        }
        if (raised)
        {
            if (!this.PreviewLevels.Contains(id))
            {
                this.PreviewLevels.Add(id);
            }
        }
        return raised;
    }

    public int GetCompletedLevelCount()
    {
        // Ids count from 0, so a last id of 4 means 5 levels and the initial -1 means 0.
        return LastCompletedLevelId + 1;
    }

    protected override void Init()
    {
        //有时需要初始化数据
        if (LastCompletedLevelId == -1)
        {
            // Only while no id is stored, the largest entry of Levels is adopted: Levels [0, 2, 1]
            // gives 2.
            int tmpId = GetLastCompletedLevelIdFromOldData();
            if (tmpId != -1)
            {
                this.SetLastCompletedLevelId(tmpId);
                LogUtil.LogError("set SetLastCompletedLevelId:" + tmpId);
            }
        }
    }

    public int GetPreviewLevelsCount()
    {
        return PreviewLevels.Count;
    }
}
