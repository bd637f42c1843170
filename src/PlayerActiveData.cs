/*
 * Tracks player activity by day: levelsHistory keeps one count per calendar date, while
 * LastOnlineTime and ContinuousActiveDays track a streak of daily logins. Both update paths first
 * trim history older than the most recent gap in dates, then persist the whole object through
 * HPrefs in save.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerActiveData 
{
	public class ActiveLevelsData
	{
        public DateTime dateTime;
        public int count;
        public ActiveLevelsData(DateTime _dateTime, int _count)
        {
            this.dateTime = _dateTime;
            count = _count;
        }
        /// <summary>
        /// Equality is by date only, which lets List.Remove in clearLevelsHistoryForTimeError drop
        /// the entry for a matching date.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            var target = obj as ActiveLevelsData;
            return target.dateTime.Equals( this.dateTime);
        }
    }
    public DateTime LastOnlineTime = default(DateTime);
    public int ContinuousActiveDays;
    public List<ActiveLevelsData> levelsHistory = new List<ActiveLevelsData>();

    public void clearLevelsHistoryForTimeError()
    {
        if (levelsHistory.Count <= 0){return;}

        DateTime now = DateTime.Today;
        List<ActiveLevelsData> clear = new List<ActiveLevelsData>();
        int cleared = 0;
        // Works on a copy so that today's placeholder, added when missing, helps detect a gap
        // after the last recorded day without being stored.
        List<ActiveLevelsData> newOne = new List<ActiveLevelsData>(this.levelsHistory);
        ActiveLevelsData today = this.levelsHistory.Find((ActiveLevelsData s) => { return s.dateTime == now; });
        if (today == null)
        {
            today = new ActiveLevelsData(now, 0);
            newOne.Add(today);
        }

        int minIndex = -1;

        // Scanning from the end, minIndex becomes the highest index whose gap from the previous
        // entry, as CoreExtension.GetTotalDays measures it, is above one day or negative. For
        // dates d1, d2, d5 with today d5, the d2-to-d5 gap sets minIndex to 2, and d1 and d2 are
        // removed.
        for (int current = newOne.Count - 1; current > 0; current--)
        {
            double totalDays = CoreExtension.GetTotalDays(newOne[current].dateTime, newOne[current - 1].dateTime);
            if (totalDays > 1 || totalDays < 0 )
            {
                if (minIndex < current)
                {
                    minIndex = current;
                }
            }
        }

        for (int current = 0; current < minIndex; current++)
        {
            ActiveLevelsData tmp = newOne[current];
            if (tmp != null && tmp.dateTime != now)
            {
                clear.Add(tmp);
            }
        }


        foreach (ActiveLevelsData item in clear)
        {
            LogUtil.LogError("clear a:" + item.dateTime);
            if (this.levelsHistory.Remove(item))
            {
                ++cleared;
            }
        }

        // Saves only when something was removed; with no gap, minIndex stays -1 and nothing is
        // cleared.
        if (cleared > 0)
        {
            this.save();
        }
    }

    public void UpdateLevelsHistory()
    {

        DateTime now = DateTime.Today;
        ActiveLevelsData todayEntity = this.levelsHistory.Find((ActiveLevelsData s) => { return s.dateTime == now; });
        if (todayEntity == null)
        {
            todayEntity = new ActiveLevelsData(now, 1);
            this.levelsHistory.Add(todayEntity);
        }
        else
        {
            todayEntity.count++;
        }
        clearLevelsHistoryForTimeError();
        this.save();
    }

    public void UpdateLastOnlineTime()
    {
        clearLevelsHistoryForTimeError();
        // One day apart extends the streak, the same day leaves it alone, and more than one day or
        // a negative gap restarts it at 1.
        double days = CoreExtension.GetTotalDays(DateTime.Now, LastOnlineTime);
        if (days > 1)
        {
            this.LastOnlineTime = DateTime.Now;
            ContinuousActiveDays = 1;
            this.save();
            LogUtil.LogError(" UpdateLastOnlineTime reset onlineTime");
        }
        else if (days == 1)
        {
            this.LastOnlineTime = DateTime.Now;
            ContinuousActiveDays++;
            this.save();
            LogUtil.LogError("UpdateLastOnlineTime add continuousDays:" + ContinuousActiveDays);
        }
        else if (days == 0)
        { }
        else//<0
        {
            this.LastOnlineTime = DateTime.Now;
            ContinuousActiveDays = 1;
            this.save();
            LogUtil.LogError(" UpdateLastOnlineTime reset ContinuousActiveDays  to one");
        }

    }

    private void save()
    {
        HPrefs.SetValue("PUZZLEBOX_PLAYER_ACTIVEDATA", this);
        LogUtil.LogError("UpdateLevelsHistory:" + JsonHelper.SerializeObject(this));
    }
}
