/*
 * Turns the seed's incoming-march table into a queue of AttackInfo entries for the current city.
 * SynDataWithSeed rebuilds the queue from queue_atkinc: it counts scored marches, flags attacked
 * cities, parses ATTACK-type marches with ParseMarch and caches every parsed march in attackHash.
 * UpdateAtkinc later refreshes or adds single marches through that cache. How much of a march is
 * shown depends on its score: the alliance name from 4, the army size from 5 and per-troop values
 * above 6.
 */
using UnityEngine;
using System.Collections;
using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// One incoming march as shown to the player; endTime, showTime and cityId are inherited from
/// QueueItem and filled in by the parsers below.
/// </summary>
[System.Serializable]
public class AttackInfo : QueueItem 
{
    public string 	cityName;
	public int 		marchScore;
    public int      generalLevel;
    /// <summary>
    /// Kept as text; it is empty unless the score is at least 5 and the march carries cnt.
    /// </summary>
    public string   armySize;
    public Array    troops;
    public Array    techs;
    public string   allianceName;
    public string   attackerName;
    public string   marchKey;
    /// <summary>
    /// The target tile fields are set only by ParseMarch; refreshing an existing entry leaves them
    /// unchanged.
    /// </summary>
    public int      toTileX;
    public int      toTileY;
    public int      toTileType;
    public string   toTileName;

	/// <summary>
	/// Both arrays are created here so the parsers can Clear and Push without null checks.
	/// </summary>
	public AttackInfo(){
        troops = new Array();
        techs = new Array();
    }
}

[System.Serializable]
public class AttackComing : BaseQueue
{
	/// <summary>
	/// Keyed as ap + "_" + toCityId + "_" + marchKey, and holds parsed ATTACK marches for every
	/// city, not only the ones queued for the current city.
	/// </summary>
	Hashtable attackHash = new Hashtable();

	/// <summary>
	/// Counts marches that have a score and target the current city, whatever their march type, so
	/// it can differ from attckCntOfCurCity.
	/// </summary>
	public int attackCnt;
    public virtual void SynDataWithSeed(HashObject seed)
    {
        queueList.Clear();
        attackCnt = 0;
        HashObject attackTable = seed["queue_atkinc"];
        Array keys = _Global.GetObjectValues(attackTable);
        Array keys2 = _Global.GetObjectKeys(attackTable);
        int curCityId = GameMain.instance().getCurCityId();
        // Attack flags are cleared first so that only cities hit by marches in this seed end up
        // with bAttacked set.
        CityQueue.instance().ClearAttackInfo();
		bool notifyAttack = false;
        for (int i = 0; i < keys2.length; i++)
        {
            // A missing marchType becomes -1, which never equals ATTACK, so such a march is only
            // counted and never queued.
            int marchType = attackTable[(string)keys2[i]]["marchType"] != null ? _Global.INT32(attackTable[(string)keys2[i]]["marchType"]) : -1;
            int toCityId = _Global.INT32(attackTable[(string)keys2[i]]["toCityId"]);
            if (attackTable[(string)keys2[i]]["score"] != null)
            {
                if (curCityId == toCityId) attackCnt++;
                else notifyAttack = true;

                //City has been attacked
                City city = CityQueue.instance().GetCity(toCityId);
                city.bAttacked = true;
            }

            if (marchType == Constant.MarchType.ATTACK)
            {
                AttackInfo q = ParseMarch(attackTable[(string)keys2[i]], seed);
                q.marchKey = (string)keys2[i];
                // Only marches on the current city enter the visible queue; marches on other
                // cities just raise the NotifyAttack flag.
                if (toCityId == curCityId) addItem(q);
				else notifyAttack = true;
				attackHash[_Global.ap + "_" + attackTable[(string)keys2[i]]["toCityId"].Value + "_" + keys2[i]] = q;
            }
        }
        // Entries without arrivalTime carry long.MaxValue as endTime, so they compare as later
        // than every timed march.
        Sort(new CallableFunc(args => Compare(args[0] as AttackInfo, args[1] as AttackInfo)));
		
		CityQueue.instance().NotifyAttack = notifyAttack;
		
        MenuMgr.getInstance().sendNotification(Constant.Notice.ATTACKINFO, null);
    }
	
	/// <summary>
	/// Counts only ATTACK-type entries queued for the current city, unlike attackCnt.
	/// </summary>
	public virtual int attckCntOfCurCity
	{
		get{return queueList.length;}
	}
	
	/// <summary>
	/// Returns true when the first march arrives later than the second.
	/// </summary>
	public static bool Compare(AttackInfo first ,AttackInfo second)
    {
        return first.endTime > second.endTime;
    }
    
    public virtual void UpdateAtkinc(string marchKey,HashObject march,HashObject seed)
    {
        AttackInfo item = null;
        // Built in the same shape as the keys written in SynDataWithSeed, so a march seen there is
        // refreshed in place instead of being added a second time.
        string key = _Global.ap+"_"+march["toCityId"]+"_"+marchKey;
		
        if(attackHash[key] != null){
            item=attackHash[key] as AttackInfo;
            UpdateAtkinc(item,march,seed);
        }
        else{
            item = ParseMarch(march,seed);
            // The queue is not re-sorted here; Watchtower.SortAtkinc applies the same Compare
            // order.
            addItem(item);
            attackHash[key]=item;
        }
    }
	
	/// <summary>
	/// Overwrites the fields of a cached entry in place; marchKey and the target tile fields keep
	/// their earlier values.
	/// </summary>
	private void UpdateAtkinc(AttackInfo qItem,HashObject march,HashObject seed)
	{
        string emptyName = Datas.getArString("WatchTower.UpgradeMsg");
		qItem.marchScore = _Global.INT32(march["score"]);
		if(march["arrivalTime"] != null)
		{
			qItem.endTime = (long)_Global.parseTime(march["arrivalTime"]);
			qItem.showTime = true;
		}
		else
		{
			qItem.endTime = long.MaxValue;
			qItem.showTime = false;
		}

        qItem.cityId = _Global.INT32(march["toCityId"]);
        qItem.cityName = Watchtower.instance().cityIdToName(qItem.cityId);
        // A general level of -1 means the march carries no knt/cbt data.
        qItem.generalLevel = (march["knt"] != null && march["knt"]["cbt"] != null) ? _Global.INT32(march["knt"]["cbt"]) : -1;
        
        if(qItem.marchScore >= 4 && march["aid"] != null && seed["allianceNames"] != null && seed["allianceNames"]["a"+march["aid"].Value] != null)
        {
            qItem.allianceName = (string)seed["allianceNames"]["a"+march["aid"].Value].Value;
        }
        else qItem.allianceName = Datas.getArString("Common.None");
        // Without pid the attacker name falls back to the localized WatchTower.UpgradeMsg text.
        qItem.attackerName = (march["pid"] == null ? emptyName : (string)seed["players"]["u"+march["pid"].Value]["n"].Value);

        qItem.armySize = (qItem.marchScore >= 5 && march["cnt"] != null) ? string.Empty + march["cnt"].Value : string.Empty;
        
        Array keys = _Global.GetObjectKeys(march["unts"]);
        qItem.troops.Clear();
        for (int i=0;i<keys.length;i++)
        {
            Barracks.TroopInfo info = new Barracks.TroopInfo();
            // Unit keys look like "u12": splitting on 'u' gives "" and "12", so typeId becomes 12.
            info.typeId = _Global.INT32((keys[i] as string).Split("u"[0])[1]);
            // Troop values from the march are copied only when the score is above 6; at score 5 or
            // 6 each troop has just its name.
            info.description = qItem.marchScore > 6 ? (string)march["unts"][(string)keys[i]].Value : string.Empty;
            info.troopName = Datas.getArString("unitName." + "u" + info.typeId);
            qItem.troops.Push(info);
        }
        Array keys2 = _Global.GetObjectKeys(march["tech"]);
        qItem.techs.Clear();
        for (int j=0;j<keys2.length;j++)
        {
            TechVO vo = new TechVO();
            vo.tid = _Global.INT32((keys2[j] as string).Split("t"[0])[1]);
            vo.name = Datas.getArString("techName." + "t" + vo.tid);
            vo.level = _Global.INT32(march["tech"][(string)keys2[j]]);
            qItem.techs.Push(vo);
        }
	}
    
    /// <summary>
    /// Builds a new AttackInfo from one march entry, looking up player and alliance names in the
    /// seed; it does not set marchKey, which the caller assigns.
    /// </summary>
    public virtual AttackInfo ParseMarch(HashObject march, HashObject seed)
    {
        string emptyName = Datas.getArString("WatchTower.UpgradeMsg");
        AttackInfo ret = new AttackInfo();
        ret.marchScore = _Global.INT32(march["score"]);
        if (march["arrivalTime"] != null)
        {
            ret.endTime = (long)_Global.parseTime(march["arrivalTime"]);
            ret.showTime = true;
        }
        else
        {
            ret.endTime = long.MaxValue;
            ret.showTime = false;
        }

        ret.cityId = _Global.INT32(march["toCityId"]);
        ret.cityName = Watchtower.instance().cityIdToName(ret.cityId);
        ret.generalLevel = (march["knt"] != null && march["knt"]["cbt"] != null) ? _Global.INT32(march["knt"]["cbt"]):-1 ;
        HashObject allianceNames = seed["allianceNames"];
        if(ret.marchScore >= 4 && march["aid"] != null && allianceNames != null && allianceNames[_Global.ap+march["aid"].Value] != null)
        {
            ret.allianceName = (string)seed["allianceNames"][_Global.ap+march["aid"].Value].Value;
        }
        else ret.allianceName = Datas.getArString("Common.None");
        ret.attackerName = (march["pid"] == null ? emptyName : (string)seed["players"]["u"+march["pid"].Value]["n"].Value);

        ret.armySize = (ret.marchScore >= 5 && march["cnt"] != null) ? string.Empty + march["cnt"].Value:string.Empty;
        // A march without unts or tech yields empty troop or tech lists.
        Array keys = (march["unts"] != null) ? _Global.GetObjectKeys(march["unts"]) : new Array();
        ret.troops.Clear();
        for (int i=0;i<keys.length;i++)
        {
            Barracks.TroopInfo info = new Barracks.TroopInfo();
            info.typeId = _Global.INT32((keys[i] as string).Split("u"[0])[1]);
            info.description = ret.marchScore > 6 ?  (string)march["unts"][(string)keys[i]].Value : string.Empty;
            info.troopName = Datas.getArString("unitName." + "u" + info.typeId);
            ret.troops.Push(info);
        }
        Array keys2 = (march["tech"] != null) ? _Global.GetObjectKeys(march["tech"]):new Array();
        ret.techs.Clear();
        for (int j=0;j<keys2.length;j++)
        {
            TechVO vo = new TechVO();
            vo.tid = _Global.INT32((keys2[j] as string).Split("t"[0])[1]);
            vo.name = Datas.getArString("techName." + "t" + vo.tid);
            vo.level = _Global.INT32(march["tech"][(string)keys2[j]]);
            ret.techs.Push(vo);
        }

        ret.toTileX = _Global.INT32(march["toTileX"]);
        ret.toTileY = _Global.INT32(march["toTileY"]);
        ret.toTileType = _Global.INT32(march["toTileType"]);
        ret.toTileName = March.getTileTypeString(ret.toTileType);
        return ret;
    }
}
