/*
 * Builds the list of conditions a player must meet to train one troop or wall unit type. Each
 * condition is a Requirement holding a label, required and owned text, and an ok flag. Requirement
 * and cost data from GDS_Troop are read through key prefixes ("r11", "a5", "r1_", "r2_", "r8_",
 * "r20_") and compared against the current city's buildings, research, resources, items, units and
 * idle population. GetTrainAllReqs calls each Get...Req method in a fixed order and flattens their
 * results into one array. The shared instance must have run init before any text is formatted, and
 * a game restart clears it so the next instance() call builds a new one.
 */
using System;

using System.Data;

[Serializable]
public class TroopMgr {
	[NonSerialized]
	static private TroopMgr singleton;
	
	/// <summary>
	/// Lazily creates the shared instance and fills its labels through init. The restart callback
	/// only nulls the field, so after each restart the next call builds a fresh instance and
	/// registers a new callback.
	/// </summary>
	static public TroopMgr instance() {
		if (singleton == null) {
			singleton = new TroopMgr();
			singleton.init();
			GameMain.instance().resgisterRestartFunc(new RestartCallback());
		}
		return singleton;
	}
	
	public virtual void init() {
		Population = Datas.getArString("Common.Population");
		LV = Datas.getArString("Common.Lv");
		YourLv = Datas.getArString("Common.YourLevel");
	}
	
	#region Troop requirement
	
	// Player level
	public virtual Requirement GetPlayerLvReq(HashObject data) {	
		// Returns null when data is null, has no "r11", or asks for level 0 or below, so callers
		// must null-check. For example, r11 = 10 with a player title of 8 gives required "LV 10",
		// own "LV 8" and ok false.
		HashObject seed = GameMain.instance().getSeed();
		int requiredLv = 0;
		Requirement req = null;
		
		// The player's level is taken from the seed's player title, not from any city.
		int ownLv = _Global.INT32(seed["player"]["title"]);
		if (data != null && data["r11"] != null) {
			requiredLv = _Global.INT32(data["r11"]);
		}
		if (requiredLv > 0) {
			req = new Requirement();
			req.type = YourLv;
			req.required = LV + " " + requiredLv;
			req.own = LV + " " + ownLv;
			req.ok = ownLv >= requiredLv;
		}
		return req;
	}

	// Population
	public virtual Requirement GetCostPopulationReq(HashObject data) {
		int requiredPopu = 0;
		Requirement req = null;
		// Only idle population in the current city counts toward the "a5" cost.
		int ownPopu = (int)Resource.instance().populationIdle(GameMain.instance().getCurCityId());
		
		if (data != null && data["a5"] != null) {
			requiredPopu = _Global.INT32(data["a5"]);
			// A missing or non-positive cost yields null rather than an always-ok requirement. The
			// required value is formatted with NumFormat, while the owned value is shortened with
			// NumOnlyToMillion.
			if (requiredPopu > 0) {
				req = new Requirement();
				req.type = Population;
				req.required = _Global.NumFormat(requiredPopu);
				req.own = _Global.NumOnlyToMillion(ownPopu);
				req.ok = ownPopu >= requiredPopu;
			}
		}
		
		return req;
	}
	
	// building
	public virtual UnityScript.Lang.Array GetBuildingReq(HashObject data) {
		// Produces one Requirement per "r1_<type>" key with a positive level, in the order
		// GetObjectKeys returns them. Substring(3) strips the prefix, so "r1_12" means building
		// type 12. Null data gives an empty array.
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array arReqs = new UnityScript.Lang.Array();
		Requirement reqInfo = null;
		int requiredLv = 0;
		int ownLv = 0;	
		
		if (data != null) {
			UnityScript.Lang.Array ar = _Global.GetObjectKeys(data);
			string key = null;
			int buildingType = 0;
											
			for (int i = 0; i < ar.length; i++) {
				key = _Global.GetString(ar[i]);
				if (key.StartsWith("r1_")) {
					buildingType = _Global.INT32(key.Substring(3));
					requiredLv = _Global.INT32(data[key]);
					
					if (requiredLv > 0) {
						// The highest level of that building type in the current city is compared
						// with the requirement.
						ownLv = Building.instance().getMaxLevelForType(buildingType, GameMain.instance().getCurCityId());

						// real level and display level
						HashObject rData = GDS_Building.instance().getPrestigeDataFromRealLv(buildingType, requiredLv);
						// Both levels are mapped through prestige data, so required and own show
						// display levels and prestige. The ok flag is still decided on the real
						// levels.
						HashObject oData = GDS_Building.instance().getPrestigeDataFromRealLv(buildingType, ownLv);
						
						reqInfo = new Requirement();
						reqInfo.type = Datas.getArString("buildingName.b" + buildingType);
						reqInfo.reqPrestige = _Global.INT32 (rData["prestige"]);
						reqInfo.ownPrestige = _Global.INT32 (oData["prestige"]);
						reqInfo.required = LV + " " + _Global.INT32(rData["level"]);
						reqInfo.own = LV + " " + _Global.INT32(oData["level"]);
						reqInfo.ok = ownLv >= requiredLv;
							
						arReqs.Push(reqInfo);
					}
				}
			}
		}
		
		return arReqs;
	}
	
	// tech
	public virtual UnityScript.Lang.Array GetTechReq(HashObject data) {
		// Follows the same pattern as buildings for "r2_<type>" keys. Research level is looked up
		// without a city id.
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array arReqs = new UnityScript.Lang.Array();
		Requirement reqInfo = null;		
		int requiredLv = 0;
		int ownLv = 0;	
		
		if (data != null) {
			UnityScript.Lang.Array ar = _Global.GetObjectKeys(data);
			string key = null;
			int techType = 0;
			
			for (int i = 0; i < ar.length; i++) {
				key = _Global.GetString(ar[i]);
				if (key.StartsWith("r2_")) {
					techType = _Global.INT32(key.Substring(3));
					requiredLv = _Global.INT32(data[key]);
					
					if (requiredLv > 0) {
						ownLv = Research.instance().getMaxLevelForType(techType);
						
						reqInfo = new Requirement();
						reqInfo.type = Datas.getArString("techName.t" + techType);
						reqInfo.required = LV + " " + requiredLv;
						reqInfo.own = LV + " " + ownLv;
						reqInfo.ok = ownLv >= requiredLv;
						
						arReqs.Push(reqInfo);
					}
				}			
			}
		}
		
		return arReqs;
	}
	
	// 자원
	public virtual UnityScript.Lang.Array GetCostResReq(string troopType, int troopId) {
		// Checks the cost keys _Global.ap + 0 through _Global.ap + 4. Each index is also the
		// resource type used for the sale lookup, the owned count, the label and typeId, so
		// callers can tell which resource a row is.
		HashObject priceData = GDS_Troop.instance().GetCostData(troopType, troopId);
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array arReqs = new UnityScript.Lang.Array();
		Requirement reqInfo = null;		
		
		int requiredAmount = 0;
		int ownAmount = 0;			
		
		if(priceData != null) {
			string key = null;
			int resType = 0;
			for(int i = 0; i < 5; i ++) {		
				if (priceData[_Global.ap + i] != null) {
					requiredAmount = _Global.INT32(priceData[_Global.ap + i]);
					
					// 세일 정보 추가
					HashObject saleData = GameMain.instance().getResSaleForTrainTroop(troopType, troopId, i);
					int remainder = 0;
					if(saleData != null) {
						// The sale ratio is applied with integer ceiling. For example, a cost of
						// 10 with Numerator 1 and Denominator 3 gives remainder 1 and 10 / 3 = 3,
						// which is bumped to 4.
						remainder = requiredAmount * _Global.INT32(saleData["Numerator"]) % _Global.INT32(saleData["Denominator"]);
						requiredAmount = requiredAmount * _Global.INT32(saleData["Numerator"]) / _Global.INT32(saleData["Denominator"]);
						if(remainder != 0) requiredAmount += 1;
					}
					
					// A cost that is zero after the sale produces no row.
					if (requiredAmount > 0) {
						ownAmount = (int)Resource.instance().getCountForType(i, GameMain.instance().getCurCityId());
						
						reqInfo = new Requirement();
						reqInfo.type = Datas.getArString("ResourceName." + _Global.ap + i);
						reqInfo.typeId = i;
						reqInfo.required = _Global.NumFormat(requiredAmount);
						reqInfo.own = _Global.NumOnlyToMillion(ownAmount);
						reqInfo.ok = ownAmount >= requiredAmount;
						
						// Sale이 있을 경우 표시
						if(saleData != null) reqInfo.bSale = true; 
						
						arReqs.Push(reqInfo);
					}
				}		
			}
		}
		
		return arReqs;
	}
	
	// 아이템
	public virtual UnityScript.Lang.Array GetItemsReq(HashObject data) {
		// Reads "r8_<itemId>" keys and compares them against the player's item count. The required
		// amount is shown unformatted.
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array arReqs = new UnityScript.Lang.Array();
		Requirement reqInfo = null;		
		int itemType;
		
		int requiredAmount = 0;
		int ownAmount = 0;		
		
		if (data != null) {
			UnityScript.Lang.Array ar = _Global.GetObjectKeys(data);
			string key = null;
			
			for (int i = 0; i < ar.length; i++) {
				key = _Global.GetString(ar[i]);
				if (key.StartsWith("r8_")) {
					itemType = _Global.INT32(key.Substring(3));
					requiredAmount = _Global.INT32(data[key]);
					if (requiredAmount > 0) {
						ownAmount = (int)MyItems.instance().countForItem(itemType);
						
						reqInfo = new Requirement();
						reqInfo.type = Datas.getArString("itemName.i" + itemType);
						reqInfo.required = "" + requiredAmount;
						reqInfo.own = _Global.NumOnlyToMillion(ownAmount);
						reqInfo.ok = ownAmount >= requiredAmount;
						
						arReqs.Push(reqInfo);
					}
				}
			}
		}
		
		return arReqs;
	}
	
	// 부대요구
	public virtual UnityScript.Lang.Array GetTroopsReqs(string troopType, int troopId) {
		// Reads "r20_<type>" keys from the requirement data; Substring(4) strips the
		// four-character prefix.
		HashObject requirementData = GDS_Troop.instance().GetRequirementData(troopType, troopId);
		HashObject seed = GameMain.instance().getSeed();
		UnityScript.Lang.Array arReqs = new UnityScript.Lang.Array();
		Requirement reqInfo = null;
		
		int type;
		int requiredAmount = 0;
		int ownAmount = 0;
		
		
		if (requirementData != null) {			
			UnityScript.Lang.Array ar = _Global.GetObjectKeys(requirementData);
			string key = null;
			
			for (int i = 0; i < ar.length; i++) {
				key = _Global.GetString(ar[i]);
				if (key.StartsWith("r20_")) {
					type = _Global.INT32(key.Substring(4));
					requiredAmount = _Global.INT32(requirementData[key]);
					
					// 세일 정보 추가
					HashObject saleData = GameMain.instance().getTroopSaleForTrainTroop(troopType, troopId);
					int remainder = 0;
					if(saleData != null) {
						remainder = requiredAmount * _Global.INT32(saleData["Numerator"]) % _Global.INT32(saleData["Denominator"]);
						requiredAmount = requiredAmount * _Global.INT32(saleData["Numerator"]) / _Global.INT32(saleData["Denominator"]);
						if(remainder != 0) requiredAmount += 1;
					}
										
					if (requiredAmount > 0) {		
						reqInfo = new Requirement();
						// UNITS compares barracks counts in the current city and uses unit names.
						// Any other troopType is counted through Walls and uses fort names.
						if (troopType == global::Constant.TroopType.UNITS) {
							ownAmount = Barracks.instance().getUnitCountForType(type, GameMain.instance().getCurCityId());
							reqInfo.type = Datas.getArString("unitName.u" + type);
						}
						else {
							ownAmount = Walls.instance().getUnitCountForType(type);
							reqInfo.type = Datas.getArString("fortName.f" + type);
						}
						reqInfo.required = "" + requiredAmount;
						reqInfo.own = _Global.NumOnlyToMillion(ownAmount);						
						reqInfo.ok = ownAmount >= requiredAmount;
						
						// Sale이 있을 경우 표시
						if(saleData != null) reqInfo.bSale = true; 
						
						arReqs.Push(reqInfo);
					}
				}
			}
		}
		
		return arReqs;
	}
	
	public virtual UnityScript.Lang.Array GetTrainAllReqs(string troopType, int troopId) {
		// Rows come out in this order: player level, population, buildings, research, resources,
		// items, troops. requirementData feeds the level, building, research and item checks, and
		// priceData feeds population. The resource and troop checks re-read their own data by type
		// and id.
		HashObject requirementData = GDS_Troop.instance().GetRequirementData(troopType, troopId);
		HashObject priceData = GDS_Troop.instance().GetCostData(troopType, troopId);
		
		UnityScript.Lang.Array arReqs = new UnityScript.Lang.Array();
		UnityScript.Lang.Array arBldReq = null;
		UnityScript.Lang.Array arTechReq =  null;
		UnityScript.Lang.Array arResReq = null;
		UnityScript.Lang.Array arItemsReq = null;
		UnityScript.Lang.Array arTroopsReq = null;	
		
		Requirement reqInfo = null;
		
		// 성주 Lv
		reqInfo = GetPlayerLvReq(requirementData);
		if (reqInfo != null) arReqs.Push(reqInfo);
		
		
		// 인구
		reqInfo = GetCostPopulationReq(priceData);
		if (reqInfo != null) arReqs.Push(reqInfo);
		
		
		// 건물
		arBldReq = GetBuildingReq(requirementData);
		for (int i = 0; i < arBldReq.length; i++) {
			reqInfo = arBldReq[i] as Requirement;
			if(reqInfo != null) arReqs.Push(reqInfo);
		}
		
		// 연구
		arTechReq = GetTechReq(requirementData);
		for (int i = 0; i < arTechReq.length; i++) {
			reqInfo = arTechReq[i] as Requirement;
			if(reqInfo != null) arReqs.Push(reqInfo);
		}
		
		// 자원
		arResReq =  GetCostResReq(troopType, troopId);
		for (int i = 0; i < arResReq.length; i++) {
			reqInfo = arResReq[i] as Requirement;
			if(reqInfo != null) arReqs.Push(reqInfo);
		}
		
		
		// 아이템
		arItemsReq = GetItemsReq(requirementData);
		for (int i = 0; i < arItemsReq.length; i++) {
			reqInfo = arItemsReq[i] as Requirement;
			if(reqInfo != null) arReqs.Push(reqInfo);
		}
		
		// 부대
		arTroopsReq = GetTroopsReqs(troopType, troopId);
		for (int i = 0; i < arTroopsReq.length; i++) {
			reqInfo = arTroopsReq[i] as Requirement;
			if(reqInfo != null) arReqs.Push(reqInfo);
		}
		
		return arReqs;
	}
	
	#endregion	
	//----------------------------------------------------------------------
	
	private string LV;
	/// <summary>
	/// These labels are null until init runs, and every requirement row uses them.
	/// </summary>
	private string YourLv;
	private string Population;
	
	/// <summary>
	/// Clearing the field is all a restart does here; the next instance() call rebuilds the labels.
	/// </summary>
	private class RestartCallback : global::Boo.Lang.ICallable {
		public object Call(object[] args) {
			singleton = null;
			return null;
		}
	}
}
