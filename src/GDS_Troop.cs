using System;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The troops' design table (bundled Data/troop, cache "troop_" + world): data[troopType] holds a
/// row per kind, keyed "u" + id for units (Constant.TroopType.UNITS) and "f" + id for wall
/// defences (FORT): attr (Constant.TroopAttrType -> value), time (training seconds of one), cost
/// (a0-a4 resources, a5 idle population, for one), req (r11 player level, r1_type building level,
/// r2_tech research level, r8_item items, r20_id troops used up), city (a '1' per city order where
/// it may be trained) and tab (the barracks tab that lists it).
/// </summary>
[Serializable]
public class GDS_Troop : GDS
{
	[NonSerialized]
	private static GDS_Troop singleton;

	private GDS_Troop()
	{
	}

	public static GDS_Troop instance()
	{
		if (singleton == null)
		{
			singleton = new GDS_Troop();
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
		return applicationTxtDir + "/" + Constant.GDSTYPE.TROOP + "_" + Datas.instance().worldid() + FILE_SUFFIX;
	}

	public virtual void LoadTroopDataFromLocal()
	{
		loadDataFromLocal(Constant.GDSTYPE.TROOP);
	}

	public virtual void SetTroopData(byte[] bytes, string texts, bool load2RAM, bool bReload)
	{
		setData(bytes, texts, Constant.GDSTYPE.TROOP, load2RAM, bReload);
	}

	private static string rowKey(string troopType, int id)
	{
		return troopType.Substring(0, 1) + id;
	}

	private HashObject rowData(string troopType, int id)
	{
		return UtilityTools.Find(m_Data, new object[] { troopType, rowKey(troopType, id) });
	}

	public virtual HashObject GetTroopData(string troopType)
	{
		return m_Data[troopType];
	}

	public virtual bool IsTroop(string troopType, int id)
	{
		return rowData(troopType, id) != null;
	}

	public virtual int GetAttributeFromAttrType(string troopType, int id, int attrType)
	{
		return GetInt(troopType, rowKey(troopType, id), "attr", attrType.ToString());
	}

	public virtual int GetTroopMight(string troopType, int id)
	{
		return GetAttributeFromAttrType(troopType, id, Constant.TroopAttrType.MIGHT);
	}

	public virtual int GetTrainBaseTime(string troopType, int id)
	{
		return GetInt(troopType, rowKey(troopType, id), "time");
	}

	public virtual HashObject GetCostData(string troopType, int id)
	{
		return UtilityTools.Find(rowData(troopType, id), new object[] { "cost" });
	}

	public virtual int GetTrainCostResource(string troopType, int id, int resourceType)
	{
		return GetInt(troopType, rowKey(troopType, id), "cost", _Global.ap + resourceType);
	}

	/// <summary>
	/// The cost of one as Barracks (Cost0 to Cost5) and Walls (a0 to a5) read it: resources, then
	/// idle population; null for an unknown kind.
	/// </summary>
	public virtual HashObject GetTrainCostData(string troopType, int id)
	{
		if (!IsTroop(troopType, id))
			return null;
		HashObject cost = new HashObject();
		for (int i = 0; i <= 5; i++)
		{
			cost["Cost" + i] = new HashObject(GetTrainCostResource(troopType, id, i));
			cost[_Global.ap + i] = new HashObject(GetTrainCostResource(troopType, id, i));
		}
		return cost;
	}

	public virtual HashObject GetRequirementData(string troopType, int id)
	{
		return UtilityTools.Find(rowData(troopType, id), new object[] { "req" });
	}

	/// <summary>
	/// The troops that training one uses up, each {troopId, num}, from its r20_ requirements.
	/// </summary>
	public virtual Array GetTrainNeedTroops(string troopType, int id)
	{
		Array troops = new Array();
		HashObject req = GetRequirementData(troopType, id);
		foreach (object key in _Global.GetObjectKeys(req))
		{
			if (((string)key).StartsWith("r20_"))
				troops.Push(new HashObject(new Hash { { "troopId", _Global.INT32(((string)key).Substring(4)) }, { "num", _Global.INT32(req[(string)key]) } }));
		}
		return troops;
	}

	/// <summary>
	/// A Barracks.TroopInfo of every unit kind, in table order.
	/// </summary>
	public virtual Array GetUnitsList()
	{
		Array list = new Array();
		foreach (object key in _Global.GetObjectKeys(GetTroopData(Constant.TroopType.UNITS)))
		{
			HashObject row = GetTroopData(Constant.TroopType.UNITS)[(string)key];
			Barracks.TroopInfo info = Barracks.instance().GetTroopInfo(_Global.INT32(((string)key).Substring(1)));
			info.needCityOrder = _Global.GetString(row["city"]);
			info.appearTab = _Global.INT32(row["tab"]);
			list.Push(info);
		}
		return list;
	}

	/// <summary>
	/// A Walls.TroopInfo of every wall defence, in table order.
	/// </summary>
	public virtual Array GetFortList()
	{
		Array list = new Array();
		foreach (object key in _Global.GetObjectKeys(GetTroopData(Constant.TroopType.FORT)))
		{
			HashObject row = GetTroopData(Constant.TroopType.FORT)[(string)key];
			Walls.TroopInfo info = Walls.instance().GetTroopInfo(_Global.INT32(((string)key).Substring(1)));
			info.needCityOrder = _Global.GetString(row["city"]);
			list.Push(info);
		}
		return list;
	}
}
