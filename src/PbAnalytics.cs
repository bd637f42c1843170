/*
 * Sends game events to Umeng.Analytics, using the enum member's name as the event key. The
 * overloads all funnel into the first LogAppEvent, which sends either the bare key or the key with
 * parameters turned into strings by dictionary2Parameters. The static constructor fills
 * firebaseEvents with eight event ids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PbAnalytics
{


	private static List<enFirebase> firebaseEvents;
    static PbAnalytics()
	{

        firebaseEvents = new List<enFirebase>();
        firebaseEvents.Add(enFirebase.gameplay_LevelComplete);
        firebaseEvents.Add(enFirebase.gameplay_hint);
        firebaseEvents.Add(enFirebase.gameplay_AddCoin);
        firebaseEvents.Add(enFirebase.gameplay_CostCoin);
        firebaseEvents.Add(enFirebase.gameplay_lvup);
        firebaseEvents.Add(enFirebase.ads_viedo);
        firebaseEvents.Add(enFirebase.ads_insert);
        firebaseEvents.Add(enFirebase.unlock_game);

    }

    /// <summary>
    /// 打点统计，进行事件计数统计
    /// </summary>
    /// <param name="enFirebase">例如：完成关卡系列统计(gameplay_LevelComplete)</param>
    /// <param name="parameters">选填，可用于描述事件具体细节(例如某个方面)</param>
    public static void LogAppEvent(enFirebase enFirebase, float? valueSum = null
        , Dictionary<string, object> parameters = null)
    {
        string firebaseKey = enFirebase.ToString();
        if (parameters != null)
        {
            // A non-null but empty dictionary comes back from dictionary2Parameters as null, so
            // Event then receives null rather than an empty map.
            Umeng.Analytics.Event(firebaseKey, dictionary2Parameters(parameters));
        }
        else
        {
            Umeng.Analytics.Event(firebaseKey);
        }

    }

    public static void LogAppEvent(enFirebase enFirebase, Dictionary<string, object> parameters)
    {
        LogAppEvent(enFirebase, 0.0f, parameters);
    }
    /// <summary>
    /// Wraps a single key and value; a null value becomes an empty string, so the value is already
    /// a string before dictionary2Parameters sees it.
    /// </summary>
    public static void LogAppEvent(enFirebase enFirebase, string key, object value)
    {
        LogAppEvent(enFirebase, 0.0f, new Dictionary<string, object>() {
                {
                    key,value!=null?value.ToString():string.Empty
                }
            });
    }
    /// <summary>
    /// 将参数转换为字符串字典
    /// </summary>
    private static Dictionary<string, string> dictionary2Parameters(Dictionary<string, object> parameters = null)
    {
        if (parameters == null || parameters.Count <= 0)
        {
            return null;
        }
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        foreach (KeyValuePair<string, object> pair in parameters)
        {
            // Every value is converted with ToString(), and null becomes an empty string.
            dictionary.Add(pair.Key, pair.Value != null ? pair.Value.ToString() : string.Empty);
        }
        return dictionary;
    }
}
