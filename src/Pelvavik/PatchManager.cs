/*
 * Runs the startup config update. Initialize starts two GET requests in parallel, one for the game
 * (level) config and one for server settings, and each carries the locally saved version. Every
 * callback, whether it succeeds or fails, increments ContextHttpCount, and the setter passes each
 * new count to the main thread. If any error has been recorded when a count arrives, the update
 * fails; once both requests have returned cleanly, tryUpdateLevelConfig queues downloads for
 * section files that are neither on disk nor in the built-in section list. After the last
 * download, saveToFile writes the new configs and versions as protobuf, and CallPatchFinished
 * hands configs to the caller once. A restartable four-second timeout guards both the request
 * phase and the download phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Pelvavik
{
    public class PatchManager : BaseMonoSingleton<PatchManager>
    {
        public const string ErrorTimeout1 = "Timeout1";//下载gameConfig超时
        /// <summary>
        /// Reason reported when the download phase stalls; the timer restarts with this reason
        /// after each finished file.
        /// </summary>
        public const string ErrorTimeout2 = "Timeout2";
        public const string ErrorNoInternet = "NoInternet ";//网络不可用
        public const string ErrorServerError = "Server Error"; //服务器响应错误
        /// <summary>
        /// Formatted into the first placeholder of the game-config URL.
        /// </summary>
        public static string Version = "0";

        /// <summary>
        /// Equals the number of requests BeginUpdate starts; when the count reaches it with no
        /// errors, the download phase begins.
        /// </summary>
        private readonly int fixedHttpCount = 2;
        
        /// <summary>
        /// Set only on the first CallPatchFinished that still has a callback, so later failures do
        /// not overwrite the first outcome.
        /// </summary>
        public static enPatchState EnPatchState { get; private set; }

        public static string PatchReason { get; private set; }
        private int mHttpCount;

        /// <summary>
        /// The setter queues the handler on the main thread and captures value, so each queued call
        /// sees the count as it was at that increment, even if more responses arrive before it
        /// runs.
        /// </summary>
        private int ContextHttpCount
        {
            get { return mHttpCount; }
            set
            {
                mHttpCount = value;
                if (onContextHttpCountChanged != null)
                {
                    UnityMainThreadDispatcher.EnqueueAction(() => { onContextHttpCountChanged(value); });
                }
            }
        }

        /// <summary>
        /// The time parameter is computed once, during static initialisation, so every request in
        /// the session carries the same timestamp; GetGameConfigUrl fills in Version, the saved
        /// game-config version and the lowercased device id.
        /// </summary>
        public static string TestLevelDataUrl =
            "http://test.puzzle-service.example/api/puzzlebox/gameconfig?pv={0}&dv={1}&did={2}&time=" +
            DateTime.Now.ToUnixTime();
        public static string OnlineLevelDataUrl =
            "http://www.puzzle-service.example/api/puzzlebox/gameconfig?pv={0}&dv={1}&did={2}&time=" +
            DateTime.Now.ToUnixTime();

        /// <summary>
        /// GetServerConfigUrl fills in the platform code, the device id without lowercasing, and
        /// the saved server-config version; it uses the same one-time timestamp.
        /// </summary>
        public static string TestServerconfigUrl =
           "http://test.puzzle-service.example/api/puzzlebox/settings_v3?platform={0}&did={1}&version={2}&time=" +
           DateTime.Now.ToUnixTime();
        public static string OnlineServerconfigUrl =
            "http://www.puzzle-service.example/api/puzzlebox/settings_v3?platform={0}&did={1}&version={2}&time=" +
            DateTime.Now.ToUnixTime();

        private string errorMsg = string.Empty;

        /// <summary>
        /// Section tasks still waiting to download; entries are removed by URL as files finish, and
        /// an empty list means the phase is complete.
        /// </summary>
        private readonly List<TaskSection> downLoadList = new List<TaskSection>();
        private Action<int> onContextHttpCountChanged;

        private Coroutine timeOutCoroutine;
        /// <summary>
        /// Total taken when downloads start; OnDownLoadSectionFileSuccess uses it for the progress
        /// fraction.
        /// </summary>
        private int downLoadCount;
        /// <summary>
        /// The first argument is the config deserialized from bundled resources, and the second is
        /// the loaded config, which may be null; the callback is cleared after its first call.
        /// </summary>
        private Action<ResponseGames, ResponseGames> onPatchFinished;

        private bool UseLog;
        private bool DevMode;
        private bool IsTest;
        private ResponseGames games;

        /// <summary>
        /// Holds the fetched payloads until saveToFile writes them; each stays null when the server
        /// sent nothing new, and saveToFile then skips it.
        /// </summary>
        private ResponseGames mTempGameConfig;
        private ServerData mTempServerConfig;
        private ConfigVersion mConfigVersion;

        private InnerSectionFileList mInnerSectionFileList;
        private int mHttpErrorCount;

        /// <summary>
        /// Starts the whole update at once; a null onFinished is only logged, and the requests,
        /// downloads and saves still run.
        /// </summary>
        public void Initialize(Action<ResponseGames, ResponseGames> onFinished, bool isTest,
            bool useLog = false,
            bool devMode = false)
        {
            UseLog = useLog;
            DevMode = devMode;
            IsTest = isTest;
            mConfigVersion = ConfigVersion.GetConfigVersion();

           
            mInnerSectionFileList = new InnerSectionFileList().Initialize();

            if (onFinished == null)
            {
                LogUtil.LogError("未设置完成的回调！！！");
            }
            onPatchFinished = onFinished;
            // Assigned before BeginUpdate, because the ContextHttpCount setter drops changes while
            // no handler is set.
            onContextHttpCountChanged = _onContextHttpCountChanged;
            BeginUpdate();
        }

        protected override void onAwake()
        {
        }

        private int GetGameConfigVersion()
        {
            // Without a saved ConfigVersion, version 0 is requested.
            return mConfigVersion == null ? 0 : mConfigVersion.GameConfigVersion;
        }

        private int GetServerConfigVersion()
        {
            return mConfigVersion == null ? 0 : mConfigVersion.ServerConfigVersion;
        }

        private string GetGameConfigUrl(int versionCode)
        {
            return string.Format(IsTest ? TestLevelDataUrl : OnlineLevelDataUrl, Version,
                versionCode, SystemInfo.deviceUniqueIdentifier.ToLower());
        }

        public string GetServerConfigUrl(int version)
        {
            return string.Format(IsTest ? TestServerconfigUrl : OnlineServerconfigUrl, Platform, SystemInfo.deviceUniqueIdentifier,version);
        }

        private static int Platform
        {
            // Android maps to 2; iPhone and every other platform, including the editor, map to 1.
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return 2;
                    case RuntimePlatform.IPhonePlayer:
                        return 1;
                }
                return 1;
            }
        }

        private void StopTimeOutCoroutine()
        {
            if (timeOutCoroutine == null)
            {
                return;
            }
            // Stops the coroutine on the same singleton instance that timeOutCall used to start
            // it.
            MonoSingleton<PatchManager>.Instance.StopCoroutine(timeOutCoroutine);
            timeOutCoroutine = null;
        }

        /// <summary>
        /// Stops the timeout first, so a timer still pending cannot report a second result. Only
        /// the first call reaches the callback, because it is then cleared, but the analytics event
        /// is logged on every call.
        /// </summary>
        private void CallPatchFinished(enPatchState enPatchState, string reason = null)
        {
            StopTimeOutCoroutine();

            LogUtil.Log("CallPatchFinished 1");
            if (onPatchFinished != null)
            {
                LogUtil.Log("CallPatchFinished 2");

                // If LoadConfig returns no bytes, games keeps its earlier value, which is null on
                // the first run.
                var vdata = MonoSingleton<ResourceLoader>.Instance.LoadConfig("pb_game");
                if (vdata != null && vdata.Length > 0)
                {
                    games = ProtobufHelper.DeserializeObject<ResponseGames>(vdata);
                }
               
                EnPatchState = enPatchState;
				PatchReason = reason;

				// The first argument always comes from the bundled "pb_game" resource, whatever
				// the download outcome.
				onPatchFinished(ProtobufHelper.DeserializeObject<ResponseGames>(MonoSingleton<ResourceLoader>.Instance.LoadConfigFromResource("pb_game")), games);
                onPatchFinished = null;
            }

            var state = new Dictionary<string, object>
            {
                {"State", enPatchState.ToString()}
            };

            // One event name is used for both outcomes; the State entry tells them apart, and
            // Reason is added only on failure.
            if (enPatchState == enPatchState.Failed)
            {
                state.Add("Reason", reason);
            }

            PbAnalytics.LogAppEvent(enFirebase.LoadingSucceed,state);
        }

        /// <summary>
        /// Runs on the main thread once per increment. For example, if the game request fails
        /// first, count 1 arrives with one error and the update fails at once; the later response
        /// fails again, but no callback is left to call. If both requests succeed, count 1 is
        /// ignored and count 2 starts tryUpdateLevelConfig.
        /// </summary>
        private void _onContextHttpCountChanged(int count)
        {
            if (mHttpErrorCount > 0)
            {
                LogUtil.LogError("[TestInfo]更新失败!!" + errorMsg);
                CallPatchFinished(enPatchState.Failed, errorMsg);
                return;
            }
            if (count == fixedHttpCount)
            {
                tryUpdateLevelConfig();
            }
        }

        private void BeginUpdate()
        {
            if (NetManager.netWorkReachable)
            {
                // One timer covers both requests; if neither finishes within four seconds, the
                // update fails with Timeout1.
                timeOutCall(4, ErrorTimeout1);
                NetManager.Get(GetGameConfigUrl(GetGameConfigVersion()), onGameConfigResponseSuccess,
                    onGameConfigResponseError);
                NetManager.Get(GetServerConfigUrl(GetServerConfigVersion()), onServerConfigResponseSuccess,
                    onServerConfigResponseError);
            }
            else
            {
                CallPatchFinished(enPatchState.Failed, ErrorNoInternet);
            }
        }

        /// <summary>
        /// A null parse or any code other than 200 counts as an error. A payload with an empty
        /// games list leaves mTempGameConfig null, which later means nothing to download or save.
        /// The finally block counts this response exactly once on every path, including the early
        /// return.
        /// </summary>
        private void onGameConfigResponseSuccess(string url, byte[] data)
        {
            try
            {
                var res = System.Text.Encoding.UTF8.GetString(data);
                if (UseLog)
                {
                    LogUtil.Log("<color=green>[TestInfo]response levelConfig:" + url + "\n" + res + "</color>");
                }
                var response = JsonHelper.DeserializeObject<ResponseData>(res);
                if (response == null || !response.Code.Equals(200))
                {
                    LogUtil.LogError(string.Format("[TestInfo]server error:onGameConfigResponseSuccess:{0}-{1}",response == null,response?.Code));
                    mHttpErrorCount++;
                    errorMsg = ErrorServerError;
                    return;
                }

                if (response.Games != null && response.Games.games.Count > 0)//如果有某个类型的关卡有update
                {
                    mTempGameConfig = response.Games;
                    if (UseLog)
                    {
                        LogUtil.LogError("[TestInfo]need upgrade level config!!" + !(response.Games == null));
                    }
                }
            }
            catch (Exception ex)
            {
                mHttpErrorCount++;
                errorMsg = ErrorServerError+" 1";
                LogUtil.LogError(ex);
            }
            finally
            {
                ContextHttpCount++;
            }
        }

        private static string GetString(byte[] data)
        {
            return System.Text.Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// A transport error counts both as an error and as a response, so the count still reaches
        /// the handler.
        /// </summary>
        private void onGameConfigResponseError(string url, string error)
        {
            errorMsg = ErrorServerError;
            mHttpErrorCount++;
            ContextHttpCount++;
            if (UseLog)
            {
                LogUtil.LogError("[TestInfo]response levelConfig:" + url + "\n" + error);
            }
        }

        /// <summary>
        /// A missing data field is not an error; it only means there are no server settings to
        /// save. Only a thrown exception marks this request as failed.
        /// </summary>
        private void onServerConfigResponseSuccess(string url, byte[] data)
        {
            try
            {
                var serverDataTxt = System.Text.Encoding.UTF8.GetString(data);
                if (UseLog)
                {
                    LogUtil.Log("<color=red>[TestInfo]response serverConfig:" + url + "\n" + serverDataTxt + "</color>");
                }
                var response = JsonHelper.DeserializeObject<ServerConfigResponse>(serverDataTxt);
                if (response != null && response.data != null)
                {
                    LogUtil.Log("[TestInfo]收到云端配置数据:" + url + "\n" + serverDataTxt);
                    mTempServerConfig = response.data;
                }
                else
                {
                    LogUtil.Log("[TestInfo]" + serverDataTxt);
                    LogUtil.Log("[TestInfo]不需要更新云端配置:" + GetServerConfigVersion());
                }
            }

            catch (Exception ex)
            {
				mHttpErrorCount++;
				errorMsg = ErrorServerError+" 2";
                LogUtil.LogError(ex);
            }
            finally
            {
                ContextHttpCount++;
            }
        }

        private void onServerConfigResponseError(string url, string error)
        {
            errorMsg = ErrorServerError;
            mHttpErrorCount++;
            ContextHttpCount++;
            LogUtil.LogError("response serverConfig:" + url + "\n" + error);
        }

        /// <summary>
        /// Restarts the timer as Timeout2. A section is skipped when its file name is in the
        /// built-in list or its file already exists. The editor checks the resource path and can
        /// queue the same URL twice, while a device checks the cache path and queues each URL once.
        /// With nothing to fetch, it saves and succeeds at once.
        /// </summary>
        void tryUpdateLevelConfig()
        {
            try
            {
                timeOutCall(4, ErrorTimeout2);
                if (mTempGameConfig != null)
                {
                    foreach (var gameConfig in mTempGameConfig.games)
                    {
                        foreach (var section in gameConfig.Sections)
                        {

                            string url = section.Url;
                            
                            var fileName = PathHelper.GetFileNameFromUrl(url); 
                            bool includeInFile = mInnerSectionFileList.ExistsFile(fileName);

                            if (Application.isEditor)
                            {
                                string path = PathHelper.GetResFullNameFromUrl(url);
                                if (!File.Exists(path) && !includeInFile)
                                {
                                    downLoadList.Add(new TaskSection(section, gameConfig));
                                }
                            }
                            else
                            {
                                string path = PathHelper.GetCacheFullNameFromUrl(url);
                                if (File.Exists(path) || includeInFile)
                                {
                                    continue;
                                }
                                if (downLoadList.Find(
                                    s => s.ResponseSection.Url == section.Url) == null)
                                {
                                    downLoadList.Add(new TaskSection(section, gameConfig));
                                }
                            }
                        }
                    }

                    if (downLoadList.Count > 0)
                    {
                        // A snapshot of the total taken before any download can finish, so the
                        // progress fraction keeps a fixed denominator.
                        downLoadCount = downLoadList.Count;
                        foreach (var task in downLoadList)
                        {
                            MonoSingleton<DownLoadManager>.Instance.AddDownLoad(
                                task.ResponseSection.Url,
                                OnDownLoadSectionFileSuccess, OnDownLoadSectionFileFailured);
                        }
                    }
                    else
                    {
                        LogUtil.LogError("[TestInfo]没有需要下载的Section文件！");
                        saveToFile();
                        CallPatchFinished(enPatchState.Success);
                    }
                }
                else
                {
                    LogUtil.LogError("[TestInfo]没有需要下载的关卡数据");
                    saveToFile();
                    CallPatchFinished(enPatchState.Success);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the text body to the resource path in the editor or to the cache path on a
        /// device, skipping files that already exist. Progress runs from 30 to 50: with 4 files and
        /// 1 done, the label reads "1/4" and the value is Lerp(30, 50, 0.25) = 35.
        /// </summary>
        private void OnDownLoadSectionFileSuccess(string url, WWW www)
        {
            if (UseLog)
            {
                LogUtil.Log("OnDownLoadSectionFileSuccess:" + url);
            }
            try
            {
                var task = downLoadList.Find(s => s.ResponseSection.Url == url);
                if (task != null)
                {
                    var body = www.text;
                    if (Application.isEditor)
                    {
                        var path = PathHelper.GetResFullNameFromUrl(task.ResponseSection.Url);
                        if (!File.Exists(path))
                        {
                            if (UseLog)
                            {
                                LogUtil.Log("OnDownLoadSectionFileSuccess 写入文件:" + path);
                            }
                            FileHelper.WriteAllText(path, body);
                        }
                    }
                    else
                    {
                        var path = PathHelper.GetCacheFullNameFromUrl(task.ResponseSection.Url);
                        if (!File.Exists(path))
                        {
                            if (UseLog)
                            {
                                LogUtil.Log("OnDownLoadSectionFileSuccess 写入文件:" + path);
                            }
                            FileHelper.WriteAllText(path, body);
                        }
                    }
                }
                
                // RemoveAll also clears duplicate editor entries that share this URL.
                var count = downLoadList.RemoveAll(s => s.ResponseSection.Url == url); //移除已下载的列表
                if (count > 0)
                {
                    // The timer restarts only while it is still running; after a timeout or a
                    // finish it is null, so a late file cannot restart it.
                    if (timeOutCoroutine != null)
                    {
                        timeOutCall(4, ErrorTimeout2);//每下载完一个文件重新计时
                    }
                    if (downLoadCount > 0)
                    {
						LauncherView.SetProgress((downLoadCount - downLoadList.Count) + "/" + downLoadCount,
                            Mathf.RoundToInt(Mathf.Lerp(30, 50, (float) (downLoadCount - downLoadList.Count) / downLoadCount)), 0.2f
                            , null);
                    }
                    if (UseLog)
                    {
                        LogUtil.Log("OnDownLoadSectionFileSuccess: remove " + count);
                    }
                }

                // This check runs even when the URL matched no task, so a stray callback on an
                // empty list also saves and finishes.
                if (downLoadList.Count <= 0)
                {
                    if (UseLog)
                    {
                        LogUtil.Log("[TestInfo]关卡数据下载完成！");
                    }
                    saveToFile();
                    CallPatchFinished(enPatchState.Success);
                }

            }
            catch (Exception ex)
            {
                CallPatchFinished(enPatchState.Failed, ErrorServerError);
                LogUtil.LogError(ex);
            }
        }

        /// <summary>
        /// Cancels every task still in the list, including the one that failed, and then reports
        /// failure; the list itself is not cleared.
        /// </summary>
        private void OnDownLoadSectionFileFailured(string url, string error)
        {
            LogUtil.LogError("OnDownLoadSectionFileFailure:" + url + "  " + error);
            foreach (var task in downLoadList)
            {
                MonoSingleton<DownLoadManager>.Instance.CancelDownload(task.ResponseSection.Url);
            }
            CallPatchFinished(enPatchState.Failed, ErrorServerError);
        }

        /// <summary>
        /// Stops any earlier timer first, so at most one timeout runs at a time.
        /// </summary>
        private void timeOutCall(float timeOut, string typeofTimeOut)
        {
            StopTimeOutCoroutine();
            timeOutCoroutine = MonoSingleton<PatchManager>.Instance.StartCoroutine(_timeOutCall(timeOut, typeofTimeOut));
        }

        private IEnumerator _timeOutCall(float timeOut, string typeOfTimeOut)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so pausing the game does not extend
            // the timeout.
            yield return new WaitForSecondsRealtime(timeOut);
            if (UseLog)
            {
                LogUtil.LogError("web rquest timeout!!!" + typeOfTimeOut);
            }
            CallPatchFinished(enPatchState.Failed, typeOfTimeOut);
            StopTimeOutCoroutine();
        }

        /// <summary>
        /// Writes each payload that was fetched: to resource paths in the editor, where the section
        /// list is also saved, and to cache paths on a device. ConfigVersion is saved only if
        /// something changed. Exceptions are logged and not rethrown, so the caller still reports
        /// Success.
        /// </summary>
        private void saveToFile()
        {
            try
            {
                if (mConfigVersion == null)
                {
                    mConfigVersion = new ConfigVersion();
                }

                bool needSaveVersion = false;
                if (mTempServerConfig != null)
                {
                    var objectInBytes = ProtobufHelper.SerializeObject(mTempServerConfig);
                    FileHelper.WriteAllBytes(
                        Application.isEditor ? PathHelper.PB_RES_DATA_FILEPATH_WITHEXTENSION : PathHelper.PB_CACHE_DATA_FILEPATH, objectInBytes);
                    // The stored version is sent in the next settings request.
                    mConfigVersion.ServerConfigVersion = mTempServerConfig.version;
                    needSaveVersion = true;
                }

                if (mTempGameConfig != null)
                {
                    var objectInBytes = ProtobufHelper.SerializeObject(mTempGameConfig);
                    if (Application.isEditor)
                    {
                        FileHelper.WriteAllBytes(PathHelper.PB_RES_GAME_FILEPATH_WITHEXTENSION, objectInBytes);
                        // 编辑器下，缓存默认sectionlist
                        mInnerSectionFileList.Save(mTempGameConfig);
                    }
                    else
                    {
                        FileHelper.WriteAllBytes(PathHelper.PB_CACHE_GAME_DATA_FILEPATH, objectInBytes);
                    }

                    mConfigVersion.GameConfigVersion = mTempGameConfig.Version;
                    needSaveVersion = true;
                }

                if (needSaveVersion)
                {
                    mConfigVersion.Save();
                    LogUtil.Log("[TestInfo]数据更新完成" + mConfigVersion);
                }
                else
                {
                    LogUtil.Log("[TestInfo]不需要重新写入配置文件" + mConfigVersion);
                }
            }
            catch (Exception ex)
            {
                LogUtil.LogError("[TestInfo]" + ex);
            }
        }
    }

    /// <summary>
    /// Pairs a queued section with the game it belongs to; PatchManager finds tasks by
    /// ResponseSection.Url.
    /// </summary>
    public class TaskSection
    {
        public ResponseSection ResponseSection;
        public ResponseGameInfo ResponseGameInfo;

        public TaskSection(ResponseSection responseSection, ResponseGameInfo responseGameInfo)
        {
            this.ResponseSection = responseSection;
            this.ResponseGameInfo = responseGameInfo;
        }
    }
}
