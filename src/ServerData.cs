using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The server's settings: JSON from the settings request, saved and bundled as protobuf.
/// </summary>
[ProtoContract]
public class ServerData
{
    [ProtoMember(1)] public int version;
    [ProtoMember(2)] public UserLevel userLevel;
    [ProtoMember(3)] public AdSettings adsettings;
    [ProtoMember(4)] public GlobalSettings global;
    [ProtoMember(5)] public GameUnlock gameUnclock;
    [ProtoMember(6)] public CoinRewards newPlayerReward;
    [ProtoMember(7)] public CoinRewards timedReward;
    [ProtoMember(8)] public shopSettings shopSettings;

    /// <summary>
    /// exp[i] and coin[i] belong to level i + 1; past the end of a list its last value holds.
    /// </summary>
    [ProtoContract]
    public class UserLevel
    {
        [ProtoMember(1)] public List<int> exp = new List<int>();
        [ProtoMember(2)] public List<int> coin = new List<int>();

        /// <summary>Exp needed to go from level - 1 to level.</summary>
        public int GetLevelExp(int level)
        {
            return Get(exp, level);
        }

        /// <summary>Coins for reaching level.</summary>
        public int GetLevelUpCoin(int level)
        {
            return Get(coin, level);
        }

        static int Get(List<int> list, int level)
        {
            if (list.Count == 0)
            {
                return 0;
            }
            return list[System.Math.Max(0, System.Math.Min(level, list.Count) - 1)];
        }
    }

    [ProtoContract]
    public class AdSettings
    {
        /// <summary>Rewarded videos a day.</summary>
        [ProtoMember(1)] public int videoTimes;
        /// <summary>Coins a rewarded video gives.</summary>
        [ProtoMember(2)] public int videoReward;
        /// <summary>Below this player level the results screen offers the level-up video.</summary>
        [ProtoMember(3)] public int levelUpVideo;
        /// <summary>Chance (0..1) that the results screen's interstitial comes early.</summary>
        [ProtoMember(4)] public float insertDelayProbability;
    }

    [ProtoContract]
    public class GlobalSettings
    {
        /// <summary>The level-up video multiplies the level-up coins by this.</summary>
        [ProtoMember(1)] public float levelUpReward;
        /// <summary>Levels a trial lets the player play.</summary>
        [ProtoMember(2)] public int temporaryUnlockLevel;
        /// <summary>Exp for a completed level.</summary>
        [ProtoMember(3)] public int levelExp;
        /// <summary>Coins a hint costs.</summary>
        [ProtoMember(4)] public int hintCoin;
    }

    [ProtoContract]
    public class GameUnlock
    {
        [ProtoMember(1)] public List<GameUnlockItem> games = new List<GameUnlockItem>();

        /// <summary>Player level that unlocks the game; 0 for a game not listed.</summary>
        public int GetUnlockGameLevel(string gameName)
        {
            var item = games.Find(g => g.type == gameName);
            return item == null ? 0 : item.level;
        }

        /// <summary>Coins that buy the game; 0 for a game not listed.</summary>
        public int GetUnlockGameCoin(string gameName)
        {
            var item = games.Find(g => g.type == gameName);
            return item == null ? 0 : item.coin;
        }
    }

    [ProtoContract]
    public class GameUnlockItem
    {
        [ProtoMember(1)] public string type;
        [ProtoMember(2)] public int level;
        [ProtoMember(3)] public int coin;
    }

    /// <summary>
    /// The coin amounts of a reward series, smallest first.
    /// </summary>
    [ProtoContract]
    public class CoinRewards
    {
        [ProtoMember(1)] public List<int> coins = new List<int>();

        public bool IsLastCoinIndex(int coin)
        {
            return coins.Count > 0 && coins[coins.Count - 1] == coin;
        }

        /// <summary>-1 when the amount is not in the series.</summary>
        public int GetCoinIndex(int coin)
        {
            return coins.IndexOf(coin);
        }
    }
}
