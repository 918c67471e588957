/*
 * Decides whether gear features are open and unlocked. UpdateFromSettingSeed reads feature
 * switches from a settings object into static flags. The unlock checks fetch a named condition
 * list from GearSysUnlockGDS, parse each entry into a SystemCfgCondition and require every entry
 * to be reached. The Check variants also report the result through yes and no callbacks, and they
 * pass the full condition list to the no callback. When IsInControling is false, every query
 * reports open or unlocked and fires the yes callback.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class SystemCfgCondition
{
	public String type;
	public String key;
	public String val;

	public static SystemCfgCondition Parse(HashObject @object)
	{
		SystemCfgCondition result = new SystemCfgCondition();
		result.type = _Global.GetString(@object["type"]);
		// The config key "reqTarget" is stored in the field key.
		result.key = _Global.GetString(@object["reqTarget"]);
		result.val = _Global.GetString(@object["value"]);
		return result;
	}
	
	public virtual String ToNotReachedString()
	{
		int conditionType = _Global.INT32(type);
		if (conditionType == ConditionType.Building)
			return BuildingNotReachedString();
		if (conditionType == ConditionType.RoleLevel)
			return RoleNotReachedString();
		return "xxxxx";
	}
	
	
	/// <summary>
	/// Fills the format with the localized building name, looked up under "buildingName.b" plus the
	/// type, and the required level; key "3" with val "5" gives the name found under
	/// "buildingName.b3" and the level 5.
	/// </summary>
	String BuildingNotReachedString()
	{
		int buildingType = _Global.INT32(key);
		int level = _Global.INT32(val);
		String text = "Need {0} reach {1} level";
		text = String.Format(text, 
		Datas.getArString("buildingName.b"+buildingType), 
		level);
		return text;
	}
	
	String RoleNotReachedString()
	{
		return "roleLevel";
	}
	
	/// <summary>
	/// Condition types other than building and role level count as reached, so they never block an
	/// unlock.
	/// </summary>
	public virtual bool IsReached()
	{
		int conditionType = _Global.INT32(type);
		if (conditionType == ConditionType.Building)
			return IsBuildingLevelReached();
		if (conditionType == ConditionType.RoleLevel)
			return IsRoleLevelReached();
		return true;
	}
	
	/// <summary>
	/// Compares the highest level of that building type in the current city with the required
	/// level; a requirement of 5 fails when the best level is 4 and passes at 5 or above.
	/// </summary>
	protected virtual bool IsBuildingLevelReached()
	{
		int buildingType = _Global.INT32(key);
		int level = _Global.INT32(val);
		int cityId = GameMain.instance().getCurCityId();
		
		int res = Building.instance().getMaxLevelForType(buildingType, cityId);
	    return res>=level;
	}
	
	protected virtual bool IsRoleLevelReached()
	{
		return true;
	}
}


[Serializable]
public class GearSysController
{
	/// <summary>
	/// When false, every IsOpen, IsUnlocked and Check query below skips its flag or config and
	/// reports true.
	/// </summary>
	[NonSerialized]
	public static bool IsInControling = true;
	
	[NonSerialized]
	static bool openGearSys = true;
	[NonSerialized]
	static bool canArmOperate = true;
	
	
	[NonSerialized]
	static bool openMount = true;
	[NonSerialized]
	static bool openSwallow = true;
	[NonSerialized]
	static bool openStrengthen = true;
	
	public static void UpdateFromSettingSeed(HashObject setting)
	{
		// Every flag starts false, so a switch key missing from the setting leaves that feature
		// closed.
		openGearSys = false;
		canArmOperate = false;
		openMount = openSwallow = openStrengthen = false;
		
		if (null != setting["gearMainControl"])
			openGearSys = _Global.GetBoolean(_Global.INT32(setting["gearMainControl"]));
		if (null != setting["gearMountControl"])
			openMount = _Global.GetBoolean(_Global.INT32(setting["gearMountControl"]));
		if (null != setting["gearUnlockStarControl"])
			openSwallow = _Global.GetBoolean(_Global.INT32(setting["gearUnlockStarControl"]));
		if (null != setting["gearLevelUpControl"])
			openStrengthen = _Global.GetBoolean(_Global.INT32(setting["gearLevelUpControl"]));
		// True when any one of mount, swallow or strengthen is open.
		canArmOperate = openMount || openSwallow || openStrengthen;
		
		// NewFteMgr.IsOpenFte changes only when this key is present; otherwise it keeps its
		// previous value.
		if (null != setting["gearFteControl"])
			NewFteMgr.IsOpenFte = _Global.GetBoolean(_Global.INT32(setting["gearFteControl"]));
	}
	
	public static bool IsOpenGearSys()
	{
		return IsInControling ? openGearSys : true;
	}
	
	public static bool IsCanArmOperate()
	{
		return IsInControling ? canArmOperate : true;
	}
	
	public static bool IsOpenMount()
	{
		return IsInControling ? openMount : true;
	}
	
	public static bool IsOpenSwallow()
	{
		return IsInControling ? openSwallow : true;
	}
	
	public static bool IsOpenStrengthen()
	{
		return IsInControling ? openStrengthen : true;
	}
	
	/// <summary>
	/// A missing config counts as unlocked. The three methods below repeat this pattern with the
	/// keys mountRequire, starUpRequire and levelUpRequire.
	/// </summary>
	public static bool IsGearSysUnlocked()
	{
		if (!IsInControling)
			return true;
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("dressRequire");
		if (null == config)
			return true;
		// all dress require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return IsConditionsReached(conditionArray);
	}
	
	public static bool IsMountUnlocked()
	{
		if (!IsInControling)
			return true;
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("mountRequire");
		if (null == config)
			return true;
		// all require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return IsConditionsReached(conditionArray);
	}
	
	public static bool IsSwallowUnlocked()
	{
		if (!IsInControling)
			return true;
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("starUpRequire");
		if (null == config)
			return true;
		// all require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return IsConditionsReached(conditionArray);
	}
	public static bool IsStrengthenUnlocked()
	{
		if (!IsInControling)
			return true;
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("levelUpRequire");
		if (null == config)
			return true;
		// all require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return IsConditionsReached(conditionArray);
	}
	
	/// <summary>
	/// A config that is present but holds no conditions counts as locked here, while
	/// CheckIsConditionsReached treats the same empty list as reached.
	/// </summary>
	private static bool IsConditionsReached(UnityScript.Lang.Array conditionArray)
	{
		if (conditionArray.Count == 0)
			return false;
		foreach (SystemCfgCondition cond in conditionArray)
		{
			if (!cond.IsReached())
			{
				// one of them not reached
				return false;
			}
		}
		return true;
	}
	
	
	/// <summary>
	/// Each path that returns true first calls yesFunc when one is given; noFunc can only be called
	/// through CheckIsConditionsReached.
	/// </summary>
	public static bool CheckIsGearSysUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if (!IsInControling)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("dressRequire");
		if (null == config)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		// all dress require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return CheckIsConditionsReached(conditionArray, yesFunc, noFunc);
	}
	
	public static bool CheckIsMountUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if (!IsInControling)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("mountRequire");
		if (null == config)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		
		// all require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return CheckIsConditionsReached(conditionArray, yesFunc, noFunc);
	}
	
	public static bool CheckIsSwallowUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if (!IsInControling)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("starUpRequire");
		if (null == config)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		
		// all require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return CheckIsConditionsReached(conditionArray, yesFunc, noFunc);
	}
	public static bool CheckIsStrengthenUnlocked(ICallable yesFunc, ICallable noFunc)
	{
		if (!IsInControling)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		
		// get unlock cfg
		HashObject config = GearSysUnlockGDS.instance().GetConditions("levelUpRequire");
		if (null == config)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		
		// all require SystemCfgCondition in list
		UnityScript.Lang.Array conditionArray = new UnityScript.Lang.Array();
		foreach (HashObject cond in _Global.GetObjectValues(config))
		{
			conditionArray.Push(SystemCfgCondition.Parse(cond));
		}
		// check if reached
		return CheckIsConditionsReached(conditionArray, yesFunc, noFunc);
	}
	
	
	
	
	
	private static bool CheckIsConditionsReached(UnityScript.Lang.Array conditionArray, ICallable yesFunc, ICallable noFunc)
	{
		if (conditionArray.Count == 0)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
			return true;
		}
		bool hasReachedAll = true;
		UnityScript.Lang.Array rechableConditions = new UnityScript.Lang.Array();
		// Every condition is evaluated without stopping at the first failure, and each one,
		// reached or not, goes into the list handed to noFunc.
		foreach (SystemCfgCondition cond in conditionArray)
		{
			bool isReached = cond.IsReached();			
			hasReachedAll = hasReachedAll && isReached;
			rechableConditions.Push(cond);
		}
		if (hasReachedAll)
		{
			if (null != yesFunc)
				yesFunc.Call(new object[0]);
		}
		else if (null != noFunc)
		{
			noFunc.Call(new object[] { rechableConditions });
		}
		// A false result with no noFunc fires no callback at all.
		return hasReachedAll;
	}
	
}
