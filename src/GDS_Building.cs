using System;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The buildings' design table (bundled Data/building, cache "building_" + world): data["b" + type]
/// ["l" + level] is what that level costs and gives: time (seconds), cost (a0-a4 resources, a5
/// idle population), req (r11 player level, r1_type building level, r2_tech research level,
/// r8_item item count), effect (Constant.BuildingEffectType -> value), img and icon (art names),
/// city (a '1' per city order where the level may be built), and, past a prestige, lv (the level
/// shown) and pr (its stars).
/// </summary>
[Serializable]
public class GDS_Building : GDS
{
	[NonSerialized]
	private static GDS_Building singleton;

	private GDS_Building()
	{
	}

	public static GDS_Building instance()
	{
		if (singleton == null)
		{
			singleton = new GDS_Building();
			singleton.Init();
		}
		return singleton;
	}

	public static void free()
	{
		singleton = null;
	}

	public override string getFullFilePath()
	{
		return applicationTxtDir + "/" + Constant.GDSTYPE.BUILDING + "_" + Datas.instance().worldid() + FILE_SUFFIX;
	}

	public virtual void LoadBuildingDataFromLocal()
	{
		loadDataFromLocal(Constant.GDSTYPE.BUILDING);
	}

	public virtual void SetBuildingData(byte[] bytes, string texts, bool load2RAM, bool bReload)
	{
		setData(bytes, texts, Constant.GDSTYPE.BUILDING, load2RAM, bReload);
	}

	private HashObject levelData(int type, int level)
	{
		return UtilityTools.Find(m_Data, new object[] { "b" + type, "l" + level });
	}

	public virtual int getBuildBaseTimeForLevel(int type, int level)
	{
		return GetInt("b" + type, "l" + level, "time");
	}

	public virtual HashObject getBuildCostData(int type, int level)
	{
		return UtilityTools.Find(levelData(type, level), new object[] { "cost" });
	}

	public virtual int getCostResource(int type, int level, int resourceType)
	{
		return GetInt("b" + type, "l" + level, "cost", _Global.ap + resourceType);
	}

	public virtual HashObject getBuildRequirementData(int type, int level)
	{
		return UtilityTools.Find(levelData(type, level), new object[] { "req" });
	}

	/// <summary>
	/// The items a level uses up, each {itemId, num}, from its r8_ requirements.
	/// </summary>
	public virtual Array getBuildNeedItems(int type, int level)
	{
		Array items = new Array();
		HashObject req = getBuildRequirementData(type, level);
		foreach (object key in _Global.GetObjectKeys(req))
		{
			if (((string)key).StartsWith("r8_"))
				items.Push(new HashObject(new Hash { { "itemId", _Global.INT32(((string)key).Substring(3)) }, { "num", _Global.INT32(req[(string)key]) } }));
		}
		return items;
	}

	/// <summary>
	/// What a building gives at a level (0 when the level or the effect is not in the table).
	/// </summary>
	public virtual int getBuildingEffect(int type, int level, string effectType)
	{
		return GetInt("b" + type, "l" + level, "effect", effectType);
	}

	public virtual int getBuildingTopLevel(int type)
	{
		HashObject levels = m_Data["b" + type];
		return levels == null || levels.Table == null ? 0 : levels.Table.Count;
	}

	public virtual string getBuildingImgName(int type, int level)
	{
		return GetString("b" + type, "l" + level, "img");
	}

	public virtual string getBuildingIconName(int type, int level)
	{
		return GetString("b" + type, "l" + level, "icon");
	}

	/// <summary>
	/// How the building looks after the prestige it is about to take: the next level's art.
	/// </summary>
	public virtual string getPrestigeImgName(int type, int level)
	{
		return getBuildingImgName(type, level + 1);
	}

	public virtual string getNeedCityOrder(int type, int level)
	{
		return GetString("b" + type, "l" + level, "city");
	}

	private string GetString(string id, string name1, string name2)
	{
		return _Global.GetString(UtilityTools.Find(m_Data, new object[] { id, name1, name2 }));
	}

	/// <summary>
	/// {level: the level shown, prestige: its stars} of a real level; a level without prestige,
	/// or one not in the table (0, past the top), shows as itself with no stars.
	/// </summary>
	public virtual HashObject getPrestigeDataFromRealLv(int type, int realLevel)
	{
		HashObject data = levelData(type, realLevel);
		HashObject result = new HashObject();
		result["level"] = new HashObject(data == null || data["lv"] == null ? realLevel : _Global.INT32(data["lv"]));
		result["prestige"] = new HashObject(getPrestige(type, realLevel));
		return result;
	}

	private int getPrestige(int type, int realLevel)
	{
		return GetInt("b" + type, "l" + realLevel, "pr");
	}

	/// <summary>
	/// True for the last level of a prestige tier: the next upgrade takes a prestige.
	/// </summary>
	public virtual bool isPrestigeLevel(int type, int realLevel)
	{
		return levelData(type, realLevel) != null && levelData(type, realLevel + 1) != null && getPrestige(type, realLevel + 1) > getPrestige(type, realLevel);
	}

	/// <summary>
	/// The real level from which the building takes that prestige (the last level before the
	/// tier), or Constant.INVALID_PRESTIGELV when it has no such tier.
	/// </summary>
	public virtual int getPrestigeLevel(int type, int prestige)
	{
		int top = getBuildingTopLevel(type);
		for (int level = 1; level <= top; level++)
		{
			if (getPrestige(type, level) == prestige)
				return level - 1;
		}
		return Constant.INVALID_PRESTIGELV;
	}

	/// <summary>
	/// The highest real level of a prestige tier, or Constant.INVALID_PRESTIGELV when there is none.
	/// </summary>
	public virtual int getMaxLevelOfThisPrestige(int type, int prestige)
	{
		for (int level = getBuildingTopLevel(type); level >= 1; level--)
		{
			if (getPrestige(type, level) == prestige)
				return level;
		}
		return Constant.INVALID_PRESTIGELV;
	}
}
