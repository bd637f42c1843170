/*
 * Holds the player's level, experience and coins, serialized under their JsonProperty names, and
 * applies each change through methods that also notify listeners and log analytics. AddExp adds
 * experience and turns it into levels through AddLevel while it covers the server-configured cost
 * of the next level, stopping below mMaxLevel. Coin changes go through AddCoinCore, which applies
 * them at once with an event, silently, or after a Timer delay. Listeners get OnValueChanged,
 * OnLevelUp and HUIEventManager UI events.
 */
using Pelvavik;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class PlayerData 
{
    private int _level;
    [JsonProperty("Level")]
    public int Level
    {
        get { return _level; }
        private set { _level = value; }
    }
    private long _exp;
    [JsonProperty("Exp")]
    public long Exp
    {
        get { return _exp; }
        private set { _exp = value; }
    }
    private int _coin;
    [JsonProperty("Coin")]
    public int Coin
    {
        get { return _coin; }
        private set {  _coin = value; }
    }


    [JsonIgnore]
    public Action<PlayerData> OnValueChanged;

    [JsonIgnore]
    public Action<int,int> OnLevelUp;//int: from levelId, int: to levelId
    /// <summary>
    /// Writes the backing fields directly, so no listener, UI event or analytics call fires.
    /// </summary>
    internal void SetDefaultValue(int level, int exp, int coin)
    {
        _level = level;
        _exp = exp;
        _coin = coin;
    }

    /// <summary>
    /// Level cap, 200 unless SetMaxLevel changes it; since the next level must stay below it, Level
    /// stops at 199 with the default.
    /// </summary>
    int mMaxLevel = 200;

    #region 经验处理

    public void AddExp(int exp, enXpChangeType enXpChangeType)
    {
        var dic = new System.Collections.Generic.Dictionary<string, object> { { "number", exp } };
        if (enXpChangeType == enXpChangeType.game)
        {
            dic.Add("from", LevelManager.gameType.ToString());
            dic.Add("section", LevelManager.getCurrentSection().GetEnName());
            // Levels are stored 0-based, so the reported level adds 1.
            dic.Add("level", string.Format("{0}", LevelManager.currentLevel + 1));
        }
        else
        {
            dic.Add("from", enXpChangeType.ToString());
        }
        PbAnalytics.LogAppEvent(enFirebase.gameplay_AddXp, exp, dic);

        long oldExp = Exp;

        Exp += exp;
        // This change-log event fires before any level-up with the raw total; the early return at
        // the cap below skips OnValueChanged and the Data_PlayerExp_Changed event.
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.Data_PlayerExp_ChangeLog, new stUIEventParams()
        {
            long_param1 = oldExp,
            long_param2 = Exp,
            int_param1 = Level,
            int_param2 = Coin
        });
        int nextLevel = (Level + 1);
        if (nextLevel >= mMaxLevel)
        {
            LogUtil.LogError("maxlevel");
            return;
        }

        int expNeedForLevelUp = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(nextLevel);
        // Each pass spends the cost of the next level: with Exp 170 and costs 100 then 150, one
        // level is gained and 70 remains. AddLevel runs before the subtraction, so listeners it
        // notifies see Exp not yet reduced.
        while (Exp > 0 && Exp >= expNeedForLevelUp)
        {
            if (nextLevel >= mMaxLevel)
            {
                LogUtil.LogError("maxlevel");
                break;
            }
            AddLevel();
            nextLevel = (Level + 1);
            Exp -= expNeedForLevelUp;
            expNeedForLevelUp = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(nextLevel);
        }

        OnValueChanged.Invoke(this);

        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.Data_PlayerExp_Changed, new stUIEventParams()
        {
            long_param1 = oldExp,
            long_param2 = Exp,
        });
    }

    public int GetUpgradeLevelNeedExp()
    {
        int nextLevel = (Level + 1);

        if (nextLevel >= mMaxLevel)
        {
            LogUtil.LogError("maxlevel");
            // At the cap a fixed large value is returned instead of a configured cost.
            return 999999999;
        }

        return ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(nextLevel);
    }
    #endregion

    #region 金币处理
    public void AddCoin(int coin, enCoinChangeType _enCoinChangeType,bool needEvent = true,float delayDispatchEvent = 0f)
    {
        AddCoinCore(coin, _enCoinChangeType, enCoinChangeMissionType.nothing, needEvent, delayDispatchEvent);
    }

    public void AddCoinFromMission(int coin, enCoinChangeType _enCoinChangeType, enCoinChangeMissionType _enCoinChangeMissionType, bool needEvent = true, float delayDispatchEvent = 0.0f)
    {
        AddCoinCore(coin, _enCoinChangeType, _enCoinChangeMissionType, needEvent, delayDispatchEvent);
    }

    private void AddCoinCore(int coin, enCoinChangeType _enCoinChangeType,enCoinChangeMissionType _enCoinChangeMissionType,bool needEvent = true, float delayDispatchEvent = 0.0f)
    {
        int oldCoin = Coin;
        try
        {
            if (needEvent)
            {
                if (delayDispatchEvent > 0f)
                {
                    // With a delay, Coin changes only when the timer fires, while oldCoin is
                    // captured now, so the event reports the balance from before this call even if
                    // other changes happened in between.
                    Timer.Register(delayDispatchEvent, () =>
                    {
                        Coin += coin;
                        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.Data_PlayerCoin_Changed, new stUIEventParams()
                        {
                            int_param1 = oldCoin,
                            int_param2 = Coin,
                            bool_param1 = needEvent,
                            float_param1 = delayDispatchEvent,
                            enCoinChangeType = _enCoinChangeType
                        });
                        OnValueChanged.Invoke(this);
                    });

                }
                else
                {
                    Coin += coin;
                    Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.Data_PlayerCoin_Changed, new stUIEventParams()
                    {
                        int_param1 = oldCoin,
                        int_param2 = Coin,
                        bool_param1 = needEvent,
                        float_param1 = delayDispatchEvent,
                        enCoinChangeType = _enCoinChangeType
                    });
                    OnValueChanged.Invoke(this);
                }
            }
            else
            {
                // Without an event request, only OnValueChanged fires.
                Coin += coin;
                OnValueChanged.Invoke(this);
            }
        }
        finally
        {
            // Runs even if the body throws, and on the delayed path it runs immediately, before
            // the coin is applied. A zero amount logs nothing.
            if (coin != 0)
            {
                // Gains log gameplay_AddCoin with number and source; costs log gameplay_CostCoin
                // with type and game type, plus section and 1-based level for hints, or the
                // section name for unlock_section.
                enFirebase enFirebase = coin > 0 ? enFirebase.gameplay_AddCoin : enFirebase.gameplay_CostCoin;
                var dic = new System.Collections.Generic.Dictionary<string, object>();
                if (coin > 0)
                {
                    dic.Add("number", Mathf.Abs(coin));
                }
                if(_enCoinChangeType== enCoinChangeType.mission)
                {
                    dic.Add("missiontype", _enCoinChangeMissionType.ToString());
                }
                if (enFirebase == enFirebase.gameplay_AddCoin)
                {
                    dic.Add("from", _enCoinChangeType.ToString());
                }
                else
                {
                    dic.Add("type", _enCoinChangeType.ToString());
                    dic.Add("from", LevelManager.gameType.ToString());
                    if (_enCoinChangeType == enCoinChangeType.hint || _enCoinChangeType == enCoinChangeType.hint_half)
                    {
                        dic.Add("section", LevelManager.getCurrentSection().GetEnName());
                        dic.Add("level", string.Format("{0}", LevelManager.currentLevel + 1));
                    }
                    else if (_enCoinChangeType == enCoinChangeType.unlock_section)
                    {
                        dic.Add("section", Pelvavik.GameConfig.GetSection(LevelManager.gameType, UnLockSectionContext.SectinID).GetEnName());
                    }
                }
                PbAnalytics.LogAppEvent(enFirebase,
                    Mathf.Abs(coin), dic);
            }
        }
    }
    #endregion

    #region 等级处理
    /// <summary>
    /// Listeners see this order: Level is raised, then OnValueChanged, then OnLevelUp with old and
    /// new level, then the level task update, analytics and the UI event.
    /// </summary>
    private void AddLevel()
    {
        int oldLevel = Level;

        Level++;
        OnValueChanged.Invoke(this);
        if(OnLevelUp!=null)
            OnLevelUp(oldLevel, Level);

        TaskDataLevelUp.update();

        PbAnalytics.LogAppEvent(enFirebase.gameplay_lvup,
               new System.Collections.Generic.Dictionary<string, object> {//用户等级
                    {"lv",Level}
               });

        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.Data_PlayerLevel_Changed, new stUIEventParams()
        {
            int_param1 = oldLevel,
            int_param2 = Level
        });
    }
    public void SetMaxLevel(int maxLevel)
    {
        mMaxLevel = maxLevel;
    }

    public int GetMaxLevel()
    {
        return mMaxLevel;
    }

    #endregion
}
