/*
 * Singleton wrapper around an AttackComing queue that also tracks the anti-scouting end time of
 * the current city. init must run first: it stores the seed, builds the queue from it and reads
 * the end time. Later calls reuse that stored seed, and useHide writes a new end time back into
 * it.
 */
using UnityEngine;
using System.Collections;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Watchtower
{
    [System.NonSerialized]
    static Watchtower singleton;
    HashObject seed;

    AttackComing attackQueue;

    long antiScoutingEndTime = 0;

    public static Watchtower instance()
    {
        if (singleton == null)
        {
            singleton = new Watchtower();
						
			// The registered restart callback drops the instance, so the next call builds a fresh
			// one that needs init again.
			GameMain.instance().resgisterRestartFunc (new CallableFunc(args=>{singleton = null;return null;}));
        }
        return singleton;
    }

    public virtual void Update()
    {
        attackQueue.updateItems();

        // Update the alert status Priority
        BuffAndAlert.instance().updateAlert();
    }

    public virtual long remainingAntiScoutingTime
    {
        // Clamped at 0, so an expired or unset end time reads as no time left.
        get{return (long)Mathf.Max(0,antiScoutingEndTime - GameMain.unixtime());}
    }

    public virtual Array GetAttackList()
    {
        return attackQueue.GetData();
    }

    public virtual AttackInfo FindAttackItem(string marchKey)
    {
        Array list = attackQueue.GetData();
        for (int i = 0 ; i < list.length ; ++i)
        {
            if((list[i] as AttackInfo).marchKey == marchKey) return list[i] as AttackInfo;
        }
        return null;
    }

    /// <summary>
    /// Returns the same count as GetAttackNumOfCurCity: scored marches on the current city.
    /// </summary>
    public virtual int GetAttackQuant()
    {
        return attackQueue.attackCnt;
    }

    public virtual int GetAttackNumOfCurCity()
    {
        return attackQueue.attackCnt;
    }

    public virtual void init(HashObject sd)
    {
	    seed = sd;
        attackQueue = new AttackComing();
        attackQueue.SynDataWithSeed(seed);

        int curCityId = GameMain.instance().getCurCityId();
        antiScoutingEndTime = (long)_Global.parseTime(seed["antiscouting"]["city" + curCityId]);
    }
    public virtual void SynDataWithSeed()
    {
        attackQueue.SynDataWithSeed(seed);
    }

    public virtual void useHide()
    {
        int cityId = GameMain.instance().getCurCityId();
        Array cityIdList = new Array();
        cityIdList.Add(cityId);
        // The request covers only the current city; the state below changes only when the callback
        // runs.
        UnityNet.reqUseHide(cityIdList, new CallableFunc(args => {
			HashObject result = args[0] as HashObject;
			// 86400 seconds is 24 hours of anti-scouting counted from the time of the reply.
			int kAntiScoutingPeriod = 86400;
			antiScoutingEndTime = GameMain.unixtime() + kAntiScoutingPeriod;
			seed["antiscouting"]["city"+cityId].Value = antiScoutingEndTime;
			BuffAndAlert.instance().updateBuff(Constant.BuffType.BUFF_TYPE_ANTI_SCOUT, 0);
			
			// World gems are assumed only when the reply sets isWorldGem to something other than
			// false.
			bool isNotWgem = (result["isWorldGem"] == null || object.Equals(result["isWorldGem"].Value, false));
			Payment.instance().SubtractGems(5, isNotWgem);
			return null;
            }), null);
    }
    /// <summary>
    /// Searches seed["cities"] for the entry whose ap + 0 field equals cityId and returns its ap +
    /// 1 field, or an empty string when none matches.
    /// </summary>
    public virtual string cityIdToName(int cityId)
    {
        foreach (DictionaryEntry cityEntry in seed["cities"].Table)
        {
            if (_Global.INT32((cityEntry.Value as HashObject)[_Global.ap + 0]) == cityId)
            {
                return (string)(cityEntry.Value as HashObject)[_Global.ap + 1].Value;
            }
        }
        return string.Empty;
    }

    public virtual void UpdateAtkinc(string marchKey, HashObject march, HashObject seed)
    {
	    attackQueue.UpdateAtkinc(marchKey, march, seed);
    }
    public virtual void SortAtkinc()
    {
        attackQueue.Sort(new CallableFunc(args => AttackComing.Compare(args[0] as AttackInfo, args[1] as AttackInfo)));
    }
}

/// <summary>
/// Wraps a delegate as a Boo ICallable, so lambdas can be passed to Sort, restart registration and
/// network callbacks.
/// </summary>
internal class CallableFunc : Boo.Lang.ICallable
{
    Func<object[], object> func;

    public CallableFunc(Func<object[], object> f)
    {
        func = f;
    }

    public object Call(object[] args)
    {
        return func(args);
    }
}
