using Pelvavik;
using System;
using System.IO;
using UnityEngine;

public class LogUtil
{
    private static bool showLog;
    static LogUtil()
    {
        showLog = ((PlayerPrefs.GetInt("test_log", 0) == 1) || File.Exists(Path.Combine(Application.persistentDataPath, "log.bin")));
    }
    public static bool isLogOn
    {
        get
        {
            return showLog;
        }
        set
        {
            PlayerPrefs.SetInt("test_log", value ? 1 : 0);
            showLog = value;
        }
    }

    public static void Log(object msg)
    {
#if UNITY_EDITOR
        Debug.Log(msg);
        return;
#endif

        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.Log(msg);
        }
    }

    public static void Log(object msg, UnityEngine.Object context)
    {
#if UNITY_EDITOR
        Debug.Log(msg, context);
        return;
#endif

        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.Log(msg, context);
        }
    }

    public static void LogError(object msg)
    {
#if UNITY_EDITOR
        Debug.LogError(msg);
        return;
#endif

        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogError(msg);
        }
    }

    public static void LogError(object msg, UnityEngine.Object context)
    {
#if UNITY_EDITOR
        Debug.LogError(msg, context);
        return;
#endif

        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogError(msg, context);
        }
    }

    public static void LogWarning(object msg)
    {
#if UNITY_EDITOR
        Debug.LogWarning(msg);
        return;
#endif

        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogWarning(msg);
        }
    }

    public static void LogException(Exception msg)
    {
#if UNITY_EDITOR
        Debug.LogException(msg);
        return;
#endif

        if (ClientVersion.IsTestClient || showLog)
        {
            Debug.LogException(msg);
        }
    }
}
