using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// HTTP GETs run as coroutines on a kept object; the callbacks come on the main thread.
/// </summary>
public class NetManager : MonoSingleton<NetManager>
{
    public static bool netWorkReachable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public static void Get(string url, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        Instance.StartCoroutine(get(url, onSuccess, onError));
    }

    private static IEnumerator get(string url, Action<string, byte[]> onSuccess, Action<string, string> onError)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            onSuccess(url, www.bytes);
        }
        else
        {
            onError(url, www.error);
        }
    }
}
