/*
 * Holds the player's seed data as a lazily created singleton and reads alliance information from
 * it. The first instance() call creates the object and registers a restart callback that clears
 * it, so the next call after a restart builds a fresh one that needs init again. init must run
 * before isInAlliance or encampedAllies, because both index the stored seed. encampedAllies picks
 * incoming marches that are defending the current city from another city, then reports each one's
 * total upkeep, sender name and origin coordinates.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class Embassy
{
    [NonSerialized] private static Embassy singleton;
    private HashObject seed;

    public Embassy()
    {
    }

    public static Embassy instance(){
		// Registration happens only when a new singleton is created, so each lifetime adds exactly
		// one restart callback.
		if(RuntimeServices.EqualityOperator(singleton, null)){
			singleton = new Embassy();
			(GameMain.instance() as GameMain).resgisterRestartFunc(new RestartCallable());
		}
		return singleton;
	}
    
    public virtual void init(HashObject sd)
	{
		seed = sd;
	}
    
    public virtual bool isInAlliance()
	{
		// Indexing throws if init was never called and seed is still null.
		HashObject seedAlliance = seed["allianceDiplomacies"];
		int allianceId = 0;
		if(seedAlliance != null){
			allianceId = _Global.INT32(seedAlliance["allianceId"]);
		}
		// A missing allianceDiplomacies entry counts as not being in an alliance.
		return allianceId != 0;
	}
	
	public virtual UnityScript.Lang.Array encampedAllies()
	{
		if(!isInAlliance())
		{
			// Callers get null when not in an alliance, but an empty array when in an alliance
			// with no qualifying marches.
			return null;
		}
		
		int selfCityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array result = new UnityScript.Lang.Array();
		if(seed["queue_atkinc"] != null)
		{
	        UnityScript.Lang.Array getObjectValues = _Global.GetObjectValues(seed["queue_atkinc"]);
	        UnityScript.Lang.Array marches = _Global.SelectArray( getObjectValues, new MarchFilter(selfCityId) );
		     
		     HashObject troopTypeData = GDS_Troop.instance().GetTroopData(Constant.TroopType.UNITS);
		     UnityScript.Lang.Array troopTypeArray = _Global.GetObjectKeys(troopTypeData);
		     EncampedAlliesInfo info = null;
		     foreach(object march in marches)
		     {
				// Entries the filter rejected come back falsy and are skipped here.
				if(!RuntimeServices.ToBool(march)) { continue; }
		     	
				info = new EncampedAlliesInfo();
		     		
		     	foreach(object key in troopTypeArray)
				{    
					string j = (string)RuntimeServices.Coerce(key, typeof(string));
			        // The key minus its first character is used twice: to build the march field
			        // name and, as an integer, as the troop id. For suffix "5", a march with
			        // unit5Count 10 and a per-unit upkeep of 2 adds 20.
			        var type_str = j.Substring(1);
				    // Troop types the march does not carry add nothing to upkeep.
				    if(RuntimeServices.EqualityOperator((march as HashObject)["unit" + type_str + "Count"],null))
					{
						continue;
					}
					else
					{
						info.upkeep = info.upkeep + _Global.INT32((march as HashObject)["unit" + type_str + "Count"]) * GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, _Global.INT32(type_str), Constant.TroopAttrType.UPKEEP);
					}
				}
				
				// 어디서 온 집결인지
				info.allyName = String.Empty;
				// allyName stays empty when the players table or the sender's entry is missing.
				if(seed["players"] != null && seed["players"]["u" + (march as HashObject)["fromPlayerId"].Value] != null)
				{
					info.allyName = (string)RuntimeServices.Coerce(seed["players"]["u" + (march as HashObject)["fromPlayerId"].Value]["n"].Value, typeof(string));
				}
				
				// Coordinates are kept as strings, not parsed.
				info.x = (string)RuntimeServices.Coerce((march as HashObject)["fromXCoord"].Value, typeof(string));
				info.y = (string)RuntimeServices.Coerce((march as HashObject)["fromYCoord"].Value, typeof(string));
				
		        result.Push(info);
		     }	
		}
        
		return result;
	}
	
	[System.Serializable]
    public class EncampedAlliesInfo
    {
        public string x;
        public string y;
        public string allyName;
        public int upkeep;
    }

	/// <summary>
	/// Clears the singleton so that instance() rebuilds it after a game restart.
	/// </summary>
	private class RestartCallable : Boo.Lang.ICallable
	{
		public object Call(object[] args)
		{
			singleton = null;
			return null;
		}
	}

	private class MarchFilter : Boo.Lang.ICallable
	{
		private int selfCityId;

		public MarchFilter(int cityId)
		{
			selfCityId = cityId;
		}

		public object Call(object[] args)
		{
			HashObject march = args[0] as HashObject;
			// The null check on marchStatus comes before converting it. Marches coming from the
			// city itself are excluded, so only other players' troops stationed here pass.
			if(_Global.INT32(march["toCityId"]) == selfCityId && 
			   march["marchStatus"] != null && 
			   _Global.INT32(march["marchStatus"]) == Constant.MarchStatus.DEFENDING && 
			   _Global.INT32(march["fromCityId"]) != selfCityId)
			{
				return march;
			}
			return null;
		}
	}
}
