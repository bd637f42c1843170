/*
 * Extension helpers shared across the game: number parsing with logged failures, collection
 * joining and circular index arithmetic, reward strings, dictionary get-or-default helpers, and
 * time and colour conversions. Reward strings go through SplitReward, which separates a letter
 * type from a digit amount. The icon and description methods then switch on that type and look up
 * keys in LocalGlobalSetting tables or localized strings from MultiUtils. Several methods log a
 * failure through LogUtil and return a fallback value, such as -1, an empty string or
 * GameType.FLOW.
 */
using Pelvavik;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class CoreExtension
{
    public static int ToInt32(this string str)
    {
        // int.TryParse sets the out value to 0 when parsing fails, so a bad string such as "abc"
        // returns 0 after logging, not the -1 it started with.
        int value = -1;
        if (int.TryParse(str, out value) == false)
        {
            LogUtil.LogError("toInt32 error:" + str);
        }
        return value;
    }

    public static string Join(this ICollection collection, string splitChar)
    {
        if (collection == null || collection.Count <= 0)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        int totalCount = collection.Count;
        int curCount = 0;
        foreach (var item in collection)
        {
            sb.Append(item);
            // The separator goes after every item except the last, counted by position, so {1,2,3}
            // joined with "," gives "1,2,3".
            if (curCount < totalCount - 1)
            {
                sb.Append(splitChar);
            }
            curCount++;
        }
        return sb.ToString();
    }

    public static string[] ConfigSplit(this string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new string[0];
        }
        // Splits on both the ASCII comma and the full-width comma '，' and drops empty pieces, so
        // "a,,b，c" gives three entries.
        return str.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public static bool CheckLength(this Array array1, Array array2)
    {
        // Both arrays must be non-empty and of equal length; two empty arrays give false.
        return array1.Length > 0 && array2.Length > 0 && array1.Length == array2.Length;
    }

    public static bool SplitReward(this string rewardStr, out string strType, out int value)
    {
        // The type is the first run of ASCII letters anywhere in the string and the value the
        // first run of digits, so "coin150" gives "coin" and 150. A string with letters but no
        // digits, like "halfOff", still succeeds with value -1. One with no letters logs an error
        // and returns false with type "unKnown".
        Regex strRegEx = new Regex("[a-zA-Z]+");
        Match match = strRegEx.Match(rewardStr);
        bool success = false;
        strType = "unKnown";
        value = -1;
        if (match.Success)
        {
            string type = match.Value;
            Regex intRegEx = new Regex("[0-9]+");
            match = intRegEx.Match(rewardStr);
            if (match.Success)
            {
                value = match.Value.ToInt32();
            }
            success = true;
            strType = type;
        }
        else
        {
            LogUtil.LogError("UnKnown rewards:" + rewardStr);
            success = false;
        }
        return success;
    }

    public static bool IsOneMoreReward(this string rewardStr)
    {
        return rewardStr.StartsWith("oneMore");
    }

    public static bool HasCoin(this string rewardStr)
    {
        // oneMore rewards count as coin rewards as well, matching GetRewardDesc, which describes
        // them as carrying coins.
        return rewardStr.StartsWith("coin") || rewardStr.IsOneMoreReward();
    }

    public static bool IsXp(this string rewardStr)
    {
        return rewardStr.StartsWith("xp");
    }

    public static string GetRewardIco(this string rewardStr, bool newPlayer = false)
    {
        string rewardType; int value = -1;
        string ico = string.Empty;
        if (rewardStr.SplitReward(out rewardType, out value))
        {
            switch (rewardType)
            {
                case "coin":
                    if (newPlayer)
                    {
                        // For new players only one thing is checked: whether this amount is the
                        // last coin entry of the new-player reward list. The last one maps to key
                        // "coin3" and any other amount to "coin0", and that key is then looked up
                        // in UIRewardsIco.
                        if (MonoSingleton<ServerConfig>.GetInstance().ServerData.newPlayerReward.IsLastCoinIndex(value))
                        {
                            ico = "coin3";
                        }
                        else
                        {
                            ico = "coin0";
                        }

                        ico = LocalGlobalSetting.UIRewardsIco.TryGet(ico);
                    }
                    else
                    {
                        // For timed rewards the position of the amount picks a tier. Index 0 gives
                        // "coin0", 1 or 2 give "coin1", and 3 or more give "coin2", so index 2
                        // shows "coin1". A negative index leaves the icon empty.
                        int index = MonoSingleton<ServerConfig>.GetInstance().ServerData.timedReward.GetCoinIndex(value);
                        if (index >= 0)
                        {
                            int level = 0;
                            if (index == 0)
                            {
                                level = 0;
                            }
                            else if (index > 0 && index < 3)
                            {
                                level = 1;
                            }
                            else
                            {
                                level = 2;
                            }

                            ico = LocalGlobalSetting.UIRewardsIco.TryGet("coin" + level);
                        }
                    }
                    break;
                case "xp":
                case "halfOff":
                case "oneMore":
                    // These types use their own type name as the icon key.
                    ico = LocalGlobalSetting.UIRewardsIco.TryGet(rewardType);
                    break;
                default:
                    LogUtil.LogError("UnKnown reward type:" + rewardType);
                    break;
            }
        }
        return ico;
    }

    public static string GetRewardBigIco(this string rewardStr, bool newPlayer = false)
    {
        string rewardType; int value = -1;
        string ico = string.Empty;
        if (rewardStr.SplitReward(out rewardType, out value))
        {
            switch (rewardType)
            {
                // Large icons exist only for xp, halfOff and oneMore; coin and any other type log
                // an error and return an empty string.
                case "xp":
                case "halfOff":
                case "oneMore":
                    ico = LocalGlobalSetting.UIRewardsBigIco.TryGet(rewardType);
                    break;
                default:
                    LogUtil.LogError("UnKnown reward type:" + rewardType);
                    break;
            }
        }
        return ico;
    }

    public static string GetRewardDesc(this string rewardStr)
    {
        string rewardType; int value = -1;
        string content = string.Empty;
        if (rewardStr.SplitReward(out rewardType, out value))
        {
            switch (rewardType)
            {
                case "coin":
                    // Coin rewards show the amount followed by the localized coin word, e.g. 150
                    // and the "str_coins" text.
                    content = string.Format("{0} {1}", value, MultiUtils.GetString("str_coins"));
                    break;
                case "xp":
                    content = string.Format("{0} xp", value);
                    break;
                case "halfOff":
                    content = MultiUtils.GetString("str_hint50off");
                    break;
                case "oneMore":
                    content = string.Format("OneMore & {0} coins", value);
                    break;
                default:
                    LogUtil.LogError("UnKnown reward type:" + rewardType);
                    break;
            }
        }
        return content;
    }

    public static string GetRewardDescForNewPlayer(this string rewardStr)
    {
        string rewardType; int value = -1;
        string content = string.Empty;
        if (rewardStr.SplitReward(out rewardType, out value))
        {
            switch (rewardType)
            {
                case "coin":
                    // The new-player variant shows the bare coin amount and uses the "str_50off"
                    // key where GetRewardDesc uses "str_hint50off".
                    content = string.Format("{0}", value);
                    break;
                case "xp":
                    content = string.Format("{0} xp", value);
                    break;
                case "halfOff":
                    content = MultiUtils.GetString("str_50off");
                    break;
                case "oneMore":
                    content = string.Format("OneMore & {0} coins", value);
                    break;
                default:
                    LogUtil.LogError("UnKnown reward type:" + rewardType);
                    break;
            }
        }
        return content;
    }

    public static void TryAdd<TK, TV>(this Dictionary<TK, TV> dictionary, TK key, TV value)
    {
        // A duplicate key keeps the value already stored, where Dictionary.Add would throw.
        if (!dictionary.ContainsKey(key))
        {
            dictionary.Add(key, value);
        }
    }

    /// <summary>
    /// A missing key returns default(TV), null for reference types and 0 for numbers, so a stored
    /// default cannot be told apart from a missing entry.
    /// </summary>
    public static TV TryGet<TK, TV>(this Dictionary<TK, TV> dictionary, TK key)
    {
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }

        return default(TV);
    }

    public static TV TryGetInstance<TK, TV>(this Dictionary<TK, TV> dictionary, TK key)
    {
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }
        else
        {
            // Get-or-create: a missing key gets a new TV built with its parameterless constructor
            // and stored, so later calls return that same instance.
            TV value = Activator.CreateInstance<TV>();

            dictionary.Add(key, value);
            return value;
        }
    }

    public static TV TryGet<TK, TV>(this Dictionary<TK, TV> dictionary, TK key, TV defaultValue)
    {
        if (dictionary.ContainsKey(key))
        {
            return dictionary[key];
        }

        return defaultValue;
    }

    /// <summary>
    /// 获取下一个
    /// </summary>
    public static int GetNextIndex<T>(this List<T> input, T value)
    {
        // IndexOf gives -1 for a value not in the list, so the result is 0, the same as wrapping
        // from the last element; with three items, the item at index 2 also gives 0.
        int index = input.IndexOf(value);
        index++;
        if (index >= input.Count)
        {
            index = 0;
        }
        return index;
    }

    public static int GetNextIndex<T>(this List<T> input, int currentIndex)
    {
        int index = currentIndex;
        index++;
        // The index wraps only upward: any currentIndex at or above Count - 1 gives 0.
        if (index >= input.Count)
        {
            index = 0;
        }
        return index;
    }


    /// <summary>
    /// 获取循环数组的第 from 个数到 to 游标数
    /// </summary>
    /// <param name="collection"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <returns></returns>
    public static int GetCursorCount(this ICollection collection, int from, int to)
    {
        // Counts the forward steps from from to to on a ring of count slots, with to excluded.
        // With count 5, from 3 and to 1 it gives 5 - 3 + 1 = 3, covering slots 3, 4 and 0; equal
        // from and to give 0.
        int count = collection.Count;
        if (from <= to)
        {
            return to - from;
        }
        else
        {
            return count - from + to;
        }
    }

    public static int[] GetCursores(this ICollection collection, int from, int to)
    {
        int count = collection.Count;
        // The array is sized by GetCursorCount and filled with the same slots in ring order, so
        // count 5, from 3, to 1 gives {3, 4, 0}, and from 1, to 3 gives {1, 2}.
        int[] returnArray = new int[GetCursorCount(collection, from, to)];
        if (from <= to)
        {
            int ii = from;
            for (int index = 0; index < returnArray.Length; index++)
            {
                returnArray[index] = ii;
                ii++;
            }
        }
        else
        {
            int ii = 0;
            for (int index = from; index < count; index++)
            {
                returnArray[ii] = index;
                ii++;
            }
            for (int index = 0; index < to; index++)
            {
                returnArray[ii] = index;
                ii++;
            }
        }
        return returnArray;
    }

    public static GameType ToGameType(this string gameType)
    {
        try
        {
            // Enum.Parse matches member names case-sensitively; an unknown name is logged and
            // falls back to GameType.FLOW.
            return (GameType)Enum.Parse(typeof(GameType), gameType);
        }
        catch (Exception ex)
        {
            LogUtil.LogError("UnKnown game type:" + gameType + "   " + ex);
            return GameType.FLOW;
        }
    }

    /// <summary>
    /// Negative parts print as "00", and single digits get a leading zero, so 7 becomes "07".
    /// </summary>
    static string PadZero(int value)
    {
        if (value < 0)
        {
            return "00";
        }
        if (value < 10)
        {
            return ("0" + value);
        }
        return value.ToString();
    }

    public static string GetTimeSpanStr(this TimeSpan timeSpan)
    {
        // Only the Hours, Minutes and Seconds parts are used, so whole days are dropped: one day
        // and 2:03:04 prints "02:03:04".
        return string.Format("{0}:{1}:{2}", PadZero(timeSpan.Hours), PadZero(timeSpan.Minutes), PadZero(timeSpan.Seconds));
    }

    public static long ToUnixTime(this System.DateTime date)
    {
        // The date is converted to UTC before the fixed epoch tick count is subtracted, and
        // integer division drops any fraction of a second.
        return (date.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L;//除以一千万转成秒
    }


    public static DateTime ToDateTime(this long unix)
    {
        // The epoch midnight is converted to local time before the seconds are added, so the
        // returned DateTime is in the device's local time.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 1970-1-1 12:00
        return startTime.AddSeconds(unix);
    }

    public static double GetTotalDays(this System.DateTime d2, System.DateTime d1)
    {
        // Across different years the exact fractional day difference is returned. Within one year
        // it is the day-of-year difference, ignoring time of day, so day 2 at 23:00 minus day 1 at
        // 01:00 gives 1. A d2 in an earlier year gives 0.
        if (d2.Year - d1.Year > 0)
        {
            return (d2 - d1).TotalDays;
        }
        else if (d2.Year - d1.Year < 0)
        {
            return 0;
        }
        else
        {
            return d2.DayOfYear - d1.DayOfYear;
        }

    }

    public static Color parseColorStr(this string hexColor)
    {
        Color color;
        color = new Color();
        // Accepts the forms ColorUtility.TryParseHtmlString accepts, such as "#RRGGBB",
        // "#RRGGBBAA" or a named colour like "red".
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }
}
