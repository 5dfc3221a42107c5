/*
 * Serializable records for a miner and its product contract, plus derived timing values. Interval
 * picks GlobalConfig's gold or jalnelix interval and multiplies it by timeScale. NextCollectTime,
 * TotalTime, Progress and TurnProgress build on Interval and on the current server time read from
 * GameManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class UserProductId
{
    public string _id;
    public string user_id;
    public string game_id;
    public string product_id;
    public float product_price;
    public string la_contract_setting_id;
    public float collectsPerDay;
    public float contractPrice;
    public int collectsRemaining;
    public string contractName;
    public DateTime updated_at;
    public DateTime created_at;
    public bool isDeleted;
    public bool isContractExpired;
    public bool isContractActive;
    public int totalCollects;
}

[Serializable]
public class MinerStats
{
    public string _id;
	public string name;
	public string UserId;
	public string PlayerWorldId;
	public int __v;
	public string city;
	public string continent;
	public string country;
	public string location;
	public string minespot;
    public UserProductId user_product_id;
	public float Stock;
	public float perTurn;
	public float stockInHand;
	public double LastCollectTime;
	public long totalHiredDuration;
	public bool isAvailable;
	public string hiredAt;
	public int bagTool;
	public int panTool;
	public int obtainTool;
	public int locationsFound;
	public float jalnelixFound;
	public float goldFound;
	public int hireDuration;
	public int rank;
	public int minerType;
	public int AssignedHours;
    public double TimeOfStart;
    float cost;

    public MinerType Type_ => (MinerType)minerType;
    public double Interval
    {
        get
        {
            if (Type_ == MinerType.Gold)
                return GlobalConfig.goldInterval * GlobalConfig.timeScale;
            else
                return GlobalConfig.jalnelixInterval * GlobalConfig.timeScale;
        }
    }
    public double TimeNow => Singleton<GameManager>.Instance.CurrentServerTime;
    public double NextCollectTime => LastCollectTime + Interval;
    public double TotalTime => AssignedHours * Interval;
    /// <summary>
    /// Gold miners measure elapsed time against TotalTime: with Interval 60 and AssignedHours 10,
    /// TotalTime is 600, so 150 seconds after TimeOfStart gives 0.25. Other types count collects
    /// instead: 10 total with 4 remaining gives 0.6. When totalCollects is 0, the float division
    /// yields NaN or infinity rather than throwing.
    /// </summary>
    public double Progress
    {
        get
        {
            if (Type_ == MinerType.Gold)
                return (TimeNow - TimeOfStart) / TotalTime;
            else
                return (user_product_id.totalCollects - user_product_id.collectsRemaining) / (float)user_product_id.totalCollects;
        }
    }
    /// <summary>
    /// Returns the fraction of the current interval since the last collect, capped at 1 once the
    /// whole job is done. With Interval 60 and 150 seconds elapsed, Oaks wraps to 30/60 = 0.5,
    /// while other types return 2.5.
    /// </summary>
    public double TurnProgress
    {
        get
        {
            if (Progress >= 1)
                return 1;

            double elapsed = TimeNow - LastCollectTime;

            if (Type_ == MinerType.Oaks)
                if (elapsed > Interval)
                    elapsed = elapsed % Interval;
   
            return elapsed / Interval;
        }
    }

    /// <summary>
    /// True only when the miner is not available and holds stock above zero.
    /// </summary>
    public bool IsCollectAvailable()
    {
        return !isAvailable && stockInHand > 0;
    }
}

[Serializable]
public class HiredMinerResponseModel
{
    public List<MinerStats> miners;
}
