/*
 * Singleton holding level configuration (games and their sections) from two sources: the bundled
 * ResponseGames and a downloaded cache copy. Initialize must run first; it stores both copies plus
 * the Blowfish key and IV used to decrypt section files. GetGames picks the copy with the higher
 * Version, filters it by IsValidGameType and memoizes the result in _contextGames. Section text
 * comes from GetSectionStr, which tries the decrypted cache file first and then the bundled
 * TextAsset; both results are memoized in cacheSections. GetSectionObject further caches the
 * parsed object per game type and section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;

namespace Pelvavik
{
    public class GameConfig : Singleton<GameConfig>
    {
        
        private bool isInitialized = false;
        private ResponseGames _resGames = null;
        private ResponseGames _cacheGames = null;
        private List<ResponseGameInfo> _contextGames = null;
        private bool UseLog = false;

        private string bf_iv = null;
        private KeyCode bf_key;
        private BlowFish blowFish;

        private Dictionary<string, string> cacheSections = new Dictionary<string, string>();
        private Dictionary<string, object> cacheObject = new Dictionary<string, object>();

        /// <summary>
        /// Reading throws before Initialize or when the bundled copy is null, so GetGames tests the
        /// _resGames field directly to avoid throwing when only a cache copy exists.
        /// </summary>
        private ResponseGames ResGames
        {
            get
            {
                if (!isInitialized)
                {
                    throw new Exception("游戏配置没有初始化");
                }

                if (_resGames == null)
                {
                    throw new Exception("游戏关卡数据为空!!!");
                }
                return _resGames;
            }

            set
            {
                _resGames = value;
            }
        }

        public ResponseGames CacheGames
        {
            get
            {
                return _cacheGames;
            }

            set
            {
                _cacheGames = value;
            }
        }

        /// <summary>
        /// The key and IV are taken as ASCII bytes. Calling this again replaces the sources but
        /// does not clear _contextGames, cacheSections or cacheObject, so earlier results stay in
        /// use.
        /// </summary>
        public void Initialize(ResponseGames resGames, ResponseGames cacheGames, string iv, string key, bool useLog = false)
        {

            ResGames = resGames;
            CacheGames = cacheGames;
            isInitialized = true;
            UseLog = useLog;
            blowFish = new BlowFish(Encoding.ASCII.GetBytes(key));
            blowFish.IV = Encoding.ASCII.GetBytes(iv);
        }

        public static bool IsInitialized
        {
            get
            {
                // CacheGames is checked first, so ResGames is read only when there is no cache
                // copy.
                return Singleton<GameConfig>.Instance.isInitialized && (Singleton<GameConfig>.Instance.CacheGames!=null || Singleton<GameConfig>.Instance.ResGames!=null);
            }
        }

        public static List<ResponseGameInfo> GetGames()
        {
            // After the first call the filtered list is returned as is, even if CacheGames is
            // replaced later.
            if (Singleton<GameConfig>.Instance._contextGames != null)
            {
                return Singleton<GameConfig>.Instance._contextGames;
            }

            List<ResponseGameInfo> gameList = null;
            if (Singleton<GameConfig>.Instance.CacheGames != null && Singleton<GameConfig>.Instance._resGames != null)
            {
                // Ties go to the bundled copy: bundled Version 5 against cached 5 uses bundled
                // games, while cached 6 uses the cached games.
                gameList = Singleton<GameConfig>.Instance.ResGames.Version >= Singleton<GameConfig>.Instance.CacheGames.Version ? Singleton<GameConfig>.Instance.ResGames.games : Singleton<GameConfig>.Instance.CacheGames.games;
            }
            else if (Singleton<GameConfig>.Instance.CacheGames == null)
            {
                gameList = Singleton<GameConfig>.Instance.ResGames.games;
            }
            else if (Singleton<GameConfig>.Instance._resGames == null)
            {
                gameList = Singleton<GameConfig>.Instance.CacheGames.games;
            }

            //根据开关筛选
            gameList = gameList.FindAll(s => s.IsValidGameType());

            Singleton<GameConfig>.Instance._contextGames = gameList;

            return gameList;
        }

        public static ResponseGameInfo GetGameInfo(GameType gameType)
        {
            List<ResponseGameInfo> games = GetGames();
            if (games == null)
            {
                LogUtil.LogError("获取gameInfo失败！！！");
            }
            return games.Find(s => s.EGameType == gameType);
        }

        public static bool HasGame(GameType gameType)
        {
            return GetGameInfo(gameType) != null;
        }

        public static string GetLocalDisplayName(GameType gameType)
        {
            ResponseGameInfo gameInfo = GetGameInfo(gameType);
            // Game types missing from the filtered list show as "UNKNOWN".
            return gameInfo != null ? gameInfo.GetName() : "UNKNOWN";
        }

        public static List<ResponseSection> GetSections(GameType gameType)
        {
            return GetGameInfo(gameType).Sections;
        }

        public static ResponseSection GetSection(GameType gameType, int sectionId)
        {
            ResponseGameInfo gameInfo = GetGameInfo(gameType);
            // Null when the game type is not in the filtered list or no section has that id.
            return gameInfo != null ? gameInfo.Sections.Find(s => s.Id == sectionId) : null;
        }

        public static bool IsLastSection(GameType gameType, int sectionId)
        {
            List<ResponseSection> sections = GetSections(gameType);
            // The last section means the last in list order, not the one with the highest Id.
            ResponseSection lastSection = sections[sections.Count - 1];
            return lastSection.Id == sectionId;
        }

        public static bool IsLastLevelInSection(GameType gameType, int sectionId, int levelId)
        {
            List<ResponseSection> sections = GetSections(gameType);
            if (sections.Count <= 0)
            {
                return false;
            }

            ResponseSection sectionInfo = sections.Find(s => s.Id == sectionId);
            // Level ids are zero-based: in a section whose Count is 20, level 19 is the last.
            return sectionInfo.Count == levelId + 1;
        }

        public static int GetNextSectionId(GameType gameType, int sectionId)
        {
            List<ResponseSection> sections = GetSections(gameType);
            int index = sections.FindIndex(s => s.Id == sectionId);

            // The last section gives -1. An id not in the list makes FindIndex return -1, so
            // nextIndex is 0 and the first section's Id comes back.
            int nextIndex = index + 1;
            if (nextIndex >= sections.Count)
            {
                return -1;
            }
            return sections[nextIndex].Id;
        }

        public static T GetSectionObject<T>(GameType gameType, int sectionId, SectionStringToObject strToObject)
        where T : new()
        {
            // The cache key joins the enum name and the id, so FLOW and section 3 give "FLOW3". A
            // cached object is cast straight to T, so every caller for one section must ask for
            // the type strToObject produced.
            string key = gameType.ToString() + sectionId.ToString();
            object value = Singleton<GameConfig>.Instance.cacheObject.TryGet(key);
            if (value != null)
            {
                return (T)value;
            }

            string sectionStr = GetSectionStr(gameType, sectionId);
            if (string.IsNullOrEmpty(sectionStr))
            {
                LogUtil.LogError("GetSectionObject failure:" + gameType.ToString() + "-" + sectionId.ToString());
                return default(T);
            }

            value = strToObject(sectionStr);
            Singleton<GameConfig>.Instance.cacheObject.TryAdd(key, value);
            return (T)value;
        }

        public static string GetSectionStr(GameType gameType, int sectionId)
        {
            LogUtil.Log(string.Format("GetSectionStr：{0}-{1}", gameType, sectionId));
            // The bundled config is required here even when the section will come from the cache
            // file.
            if (Singleton<GameConfig>.Instance.ResGames == null)
            {
                throw new Exception("resGame sections config!!");
            }

            string result = string.Empty;
            try
            {
                // The cache file wins over the bundled asset; any exception in either lookup is
                // logged and leaves an empty result.
                result = Singleton<GameConfig>.Instance._GetSectionFromCache(gameType, sectionId);
                if (string.IsNullOrEmpty(result))
                {
                    result = Singleton<GameConfig>.Instance._GetSectionFromResource(gameType, sectionId);
                }

                if (string.IsNullOrEmpty(result))
                {
                    LogUtil.LogError(string.Format("get sectionstr failured {0}-{1}", gameType, sectionId));
                }
            }
            catch (Exception ex)
            {
                LogUtil.LogError(string.Format("GetSectionStr：{0}-{1}-{2}", gameType, sectionId, ex));
            }
            return result;
        }

        private bool _HasCached(string sectionName)
        {
            return this.cacheSections.ContainsKey(sectionName);
        }

        private string _GetSectionFromCache(GameType gameType, int sectionId)
        {
            string resultStr = string.Empty;
            string url = GetSection(gameType, sectionId).Url;
            // Cache entries are keyed by full cache path and resource entries by bare file name,
            // so the two never share a key in cacheSections.
            string fileName = PathHelper.GetCacheFullNameFromUrl(url);
            if (this._HasCached(fileName))
            {
                resultStr = this.cacheSections[fileName];
            }
            else
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        return resultStr;
                    }

                    resultStr = File.ReadAllText(fileName);

                    // The file holds Base64 text of Blowfish-CBC ciphertext; the decrypted bytes
                    // are read as UTF-8, and every NUL character in the text is then removed.
                    resultStr = System.Text.Encoding.UTF8.GetString(blowFish.Decrypt_CBC(Convert.FromBase64String(resultStr)));
                    resultStr = resultStr.Replace('\0'.ToString(), string.Empty);

                    // Only successful decrypts are memoized; a missing file returns empty without
                    // caching, so the existence check repeats on each call.
                    this.cacheSections[fileName] = resultStr;
                }
                catch (Exception ex)
                {
                    LogUtil.LogError("ex:" + ex + "  " + resultStr);
                    // An unreadable cache file gives an empty string, so GetSectionStr falls back
                    // to the bundled resource.
                    return string.Empty;
                }
            }

            if (this.UseLog)
            {
                LogUtil.Log("_GetSectionFromCache:" + fileName + " " + resultStr);
            }

            return resultStr;
        }

        private string _GetSectionFromResource(GameType gameType, int sectionId)
        {
            // The section is looked up in the bundled ResGames, not the merged filtered list, so
            // it must exist in the bundled data.
            ResponseSection section = ResGames.games.Find(s => s.EGameType == gameType).Sections.Find(s => s.Id == sectionId);
            string url = section.Url;

            // Resources.Load takes a path without extension, hence the bare file name from the
            // URL.
            string fileName = PathHelper.GetFileNameWithoutExtensionFromUrl(url);
            if (this._HasCached(fileName))
            {
                return this.cacheSections[fileName];
            }

            if (this.UseLog)
            {
                LogUtil.Log("_GetSectionFromResource:" + fileName);
            }

            TextAsset sectionAsset = Resources.Load<TextAsset>(fileName);
            if (sectionAsset == null)
            {
                // A missing asset logs an error and returns empty without caching, so it is looked
                // up again on the next call.
                LogUtil.LogError("[_GetSectionFromResource]获取section数据失败:" + fileName);
                return string.Empty;
            }
            else
            {
                string sectionRaw = string.Empty;
                try
                {
                    sectionRaw = sectionAsset.text;
                    sectionRaw = System.Text.Encoding.UTF8.GetString(blowFish.Decrypt_CBC(Convert.FromBase64String(sectionRaw)));
                    sectionRaw = sectionRaw.Replace('\0'.ToString(), string.Empty);
                    this.cacheSections[fileName] = sectionRaw;
                }
                catch (Exception ex)
                {
                    LogUtil.LogError("ex:" + ex + "  " + sectionRaw);
                    sectionRaw = string.Empty;
                }
                return sectionRaw;
            }
        }

        #region NlotteryGameController

        public static int GetLevelsCount(GameType gameType)
        {
            List<ResponseGameInfo> games = GetGames();
            if (games == null)
            {
                return 0;
            }

            ResponseGameInfo gameInfo = games.Find(s => s.EGameType == gameType);
            if (gameInfo == null)
            {
                return 0;
            }
            int count = 0;
            foreach (var section in gameInfo.Sections)
            {
                // Totals the level counts of every section, so sections of 20, 20 and 10 give 50;
                // an unknown game type gives 0.
                count += section.Count;
            }

            return count;
        }

        public static int GetLevelsCount(GameType gameType, int sectionId)
        {
            List<ResponseGameInfo> games = GetGames();
            if (games == null)
            {
                return 0;
            }

            ResponseGameInfo gameInfo = games.Find(s => s.EGameType == gameType);
            if (gameInfo == null)
            {
                return 0;
            }

            foreach (var section in gameInfo.Sections)
            {
                if (section.Id == sectionId)
                {
                    return section.Count;
                }
            }

            return 0;
        }

        public static int GetSectionsCount(GameType gameType)
        {
            List<ResponseGameInfo> games = GetGames();
            if (games == null)
            {
                return 0;
            }

            ResponseGameInfo gameInfo = games.Find(s => s.EGameType == gameType);
            return gameInfo != null ? gameInfo.Sections.Count : 0;
        }

        public static ResponseSection GetFirstSection(GameType gameType)
        {
            List<ResponseSection> sections = GetSections(gameType);
            return sections.Count > 0 ? sections[0] : null;
        }

        public static bool IsValidSectionId(GameType gameType, int sectionId)
        {
            List<ResponseGameInfo> games = GetGames();
            if (games == null)
            {
                return false;
            }

            ResponseGameInfo gameInfo = GetGameInfo(gameType);
            if (gameInfo == null)
            {
                return false;
            }

            // GetGames and GetGameInfo both read the memoized list, so the second lookup costs
            // only a list scan.
            ResponseSection section = gameInfo.GetSection(sectionId);
            if (section != null)
            {
                return true;
            }

            LogUtil.LogError(string.Format("failed to verify section information:{0}-{1}", gameType, sectionId));
            return false;
        }

        public static List<ResponseSection> GetNormalSections(GameType gameType)
        {
            ResponseGameInfo gameInfo = GetGameInfo(gameType);

            // The flag passed to ResponseGameInfo.GetSections selects normal sections (false) or
            // extend sections (true).
            return gameInfo.GetSections(false);
        }

        public static List<ResponseSection> GetExtendSections(GameType gameType)
        {
            ResponseGameInfo gameInfo = GetGameInfo(gameType);
            return gameInfo.GetSections(true);
        }

        public static bool HasExtendSections(GameType gameType)
        {
            ResponseGameInfo gameInfo = GetGameInfo(gameType);
            return gameInfo.GetSections(true).Count > 0;
        }

        #endregion

    }
}
