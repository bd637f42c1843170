using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads queued files, a few at once; a failed file is tried again a few times before its
/// failure callback is called.
/// </summary>
public class DownLoadManager : MonoSingleton<DownLoadManager>
{
    private const int MaxDownloads = 3;
    private const int MaxRetries = 2;

    private class DownLoadTask
    {
        public string url;
        public Action<string, WWW> onSuccess;
        public Action<string, string> onFail;
        public int errorCount;
    }

    private readonly List<DownLoadTask> waiting = new List<DownLoadTask>();
    private readonly List<DownLoadTask> running = new List<DownLoadTask>();

    public void AddDownLoad(string url, Action<string, WWW> onSuccess, Action<string, string> onFail)
    {
        waiting.Add(new DownLoadTask { url = url, onSuccess = onSuccess, onFail = onFail });
        startNext();
    }

    /// <summary>
    /// Drops the file from the queue; a download under way ends without a callback and its place
    /// goes to the next file.
    /// </summary>
    public void CancelDownload(string url)
    {
        waiting.RemoveAll(t => t.url == url);
        running.RemoveAll(t => t.url == url);
        startNext();
    }

    private void startNext()
    {
        while (running.Count < MaxDownloads && waiting.Count > 0)
        {
            DownLoadTask task = waiting[0];
            waiting.RemoveAt(0);
            running.Add(task);
            StartCoroutine(download(task));
        }
    }

    private IEnumerator download(DownLoadTask task)
    {
        while (true)
        {
            WWW www = new WWW(task.url);
            yield return www;
            if (!running.Contains(task))
            {
                yield break;
            }
            if (string.IsNullOrEmpty(www.error))
            {
                running.Remove(task);
                task.onSuccess(task.url, www);
                break;
            }
            if (++task.errorCount > MaxRetries)
            {
                running.Remove(task);
                task.onFail(task.url, www.error);
                break;
            }
        }
        startNext();
    }
}
