/*
 * Models the game-config response, which is read from JSON and also stored as protobuf.
 * ResponseData holds a status code, a message and a ResponseGames payload. ResponseGames holds a
 * version and a list of ResponseGameInfo, and each of those holds an ordered list of
 * ResponseSection. Each field has its own JSON key and protobuf tag number, so a C# field can be
 * renamed safely, but changing a key or a tag stops data saved earlier from being read. Display
 * names are picked from per-language dictionaries using the language currently set in
 * LanguagesManager.
 */
using System;
using Newtonsoft.Json;
using ProtoBuf;
using System.Collections.Generic;
using Pelvavik;

namespace Pelvavik
{
    [Serializable]
    [ProtoContract]
    public class ResponseData : ICloneable
    {
        [JsonProperty("code")] [ProtoMember(1, Name = "code")] public int Code;

        [JsonProperty("msg")] [ProtoMember(2, Name = "msg")] public string Msg;

        [JsonProperty("data")] [ProtoMember(3, Name = "data")] public ResponseGames Games;

        public ResponseData()
        {
            // Starts at -1 so that a body without a "code" key never looks like success;
            // PatchManager accepts only 200.
            Code = -1;
            Games = new ResponseGames();
        }


        public object Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the same ResponseGames instance and
            // its list.
            return MemberwiseClone();
        }
    }

    [Serializable]
    [ProtoContract]
    public class ResponseGames : ICloneable
    {
        [JsonProperty("games")] [ProtoMember(1, Name = "games")]
        public List<ResponseGameInfo> games; // 每个 ReponseGameInfo 都是一个要拓展的玩法

        /// <summary>
        /// PatchManager saves this value as GameConfigVersion after an update and sends it back in
        /// the next request.
        /// </summary>
        [JsonProperty("version")] [ProtoMember(2, Name = "version")]
        public int Version;

        public ResponseGames()
        {
            Version = 0;
            games = new List<ResponseGameInfo>();
        }

        public string GetJsonString()
        {
            return JsonHelper.SerializeObject(this);
        }

        public object Clone()
        {
            // Shallow copy, so both objects share one games list.
            return MemberwiseClone();
        }
    }


    [Serializable]
    [ProtoContract]
    public class ResponseGameInfo
    {
        [JsonProperty("type")] [ProtoMember(1, Name = "type")]
        public string GameType;

        [JsonProperty("name")] [ProtoMember(2, Name = "name")]
        public string Name;

        [JsonProperty("names")] [ProtoMember(3, Name = "names")]
        public Dictionary<string, string> Names;

        [JsonProperty("sections")] [ProtoMember(4, Name = "sections")]
        public List<ResponseSection> Sections;

        public ResponseGameInfo()
        {
            Sections = new List<ResponseSection>();
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws on a null or unknown name; callers that cannot
        /// rule this out should use IsValidGameType first.
        /// </summary>
        [JsonIgnore] [ProtoIgnore] public GameType EGameType => (GameType) Enum.Parse(typeof(GameType), GameType);

        /// <summary>
        /// Returns false when GameType cannot be parsed, and logs nothing in that case; it returns
        /// true only when GlobalGameController accepts the parsed value, and logs an error
        /// otherwise.
        /// </summary>
        public bool IsValidGameType()
        {
            try
            {
                var gameType = (GameType) Enum.Parse(typeof(GameType), GameType);
                if (GlobalGameController.IsValid(gameType))
                {
                    return true;
                }
                else
                {
                    LogUtil.LogError(string.Format("the gameType [{0}] is not client config", GameType));
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetName()
        {
            // The dictionary key is the current LanguageType, passed through GetLanguageType and
            // converted with ToString; Name is handed to TryGet as the second argument.
            return Names.TryGet(MonoSingleton<LanguagesManager>.Instance.GetLanguageType(MonoSingleton<LanguagesManager>.Instance.LanguageType).ToString(),Name);
        }


        public ResponseSection GetSection(int sectionId)
        {
            // Returns null when no section has this Id, and the first match in list order when Ids
            // repeat.
            return Sections.Find(s => s.Id == sectionId);
        }

        /// <summary>
        /// True only for level 0 of the section at index 0; a section not in the list gives index
        /// -1 and so false.
        /// </summary>
        public bool IsGuideLevel(ResponseSection section, int levelId)
        {
            return Sections.IndexOf(section) == 0 && levelId == 0;
        }

        public bool IsFirstSection(ResponseSection section)
        {
            return Sections.IndexOf(section) == 0;
        }

        /// <summary>
        /// ResponseSection does not override Equals, so IndexOf compares references and returns -1
        /// for an equal-valued copy.
        /// </summary>
        public int IndexOfSection(ResponseSection section)
        {
            return Sections.IndexOf(section);
        }

        public List<ResponseSection> GetSections(bool isExtend)
        {
            // Passing false returns every section whose extend value is anything other than 1, not
            // only those set to 0.
            return Sections.FindAll(s => s.IsExtend() == isExtend);
        }

        public override string ToString()
        {
            return string.Format("Type={0},Name={1}", GameType, Name);
        }
    }

    [Serializable]
    [ProtoContract]
    public class ResponseSection
    {
        [JsonProperty("id")] [ProtoMember(1, Name = "id")] public int Id;

        [JsonProperty("name")] [ProtoMember(2, Name = "name")]
        public Dictionary<string, string> Names;

        [JsonProperty("count")] [ProtoMember(3, Name = "count")] public int Count;

        [JsonProperty("version")] [ProtoMember(4, Name = "version")]
        public int Version;

        [JsonProperty("url")] [ProtoMember(5, Name = "url")] public string Url;

        /// <summary>
        /// This field has no JsonProperty, so Newtonsoft binds it by its field name; any non-zero
        /// value makes NeedUnlock true.
        /// </summary>
        [ProtoMember(6, Name = "needUnlock")] public int needUnlock;

        [JsonProperty("unlockCoins")] [ProtoMember(7, Name = "unlockCoins")]
        public int UnlockCoins;

        [JsonProperty("difficulty")] [ProtoMember(8, Name = "difficulty")]
        public string difficulty;

        [JsonProperty("extend")] [ProtoMember(9, Name = "extend")] public int extend;

        // 是否是拓展关卡 0 默认普通关卡，1拓展关卡
        public ResponseSection()
        {
            Names = new Dictionary<string, string>();
        }


        /// <summary>
        /// Only the exact value 1 counts as extended.
        /// </summary>
        public bool IsExtend()
        {
            return extend == 1;
        }

        /// <summary>
        /// Falls back to the "en" entry when the current language has no entry; if "en" is also
        /// missing, the indexer throws KeyNotFoundException.
        /// </summary>
        [JsonIgnore]
        [ProtoIgnore]
        public string Name => Names.TryGet(MonoSingleton<LanguagesManager>.Instance.GetLanguageType(MonoSingleton<LanguagesManager>.Instance.LanguageType).ToString()) ?? Names["en"];

        public string GetEnName()
        {
            // Unlike Name, this never throws when "en" is absent.
            return Names.TryGet("en", "UNKNOWN");
        }


        [JsonIgnore]
        [ProtoIgnore]
        public bool NeedUnlock => needUnlock != 0;
    }
}
