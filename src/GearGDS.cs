using System;

/// <summary>
/// The gear design table (bundled Data/gear, cache "gear_" + world): data[gearId] holds pic
/// (picture name), rare (rarity), type (Constant.ArmType), reqLevel, toExp (experience to the next
/// star) and star[starLevel]: attack, life, troop (troops led), exp (experience at that star),
/// might.
/// </summary>
[Serializable]
public class GearGDS : GDS
{
	[NonSerialized]
	private static GearGDS singleton;

	private GearGDS()
	{
	}

	public static GearGDS instance()
	{
		if (singleton == null)
		{
			singleton = new GearGDS();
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
		return applicationTxtDir + "/" + Constant.GDSTYPE.GEAR + "_" + Datas.instance().worldid() + FILE_SUFFIX;
	}

	public virtual void LoadGearDataFromLocal()
	{
		loadDataFromLocal(Constant.GDSTYPE.GEAR);
	}

	public virtual void SetGearData(byte[] bytes, string texts, bool load2RAM, bool bReload)
	{
		setData(bytes, texts, Constant.GDSTYPE.GEAR, load2RAM, bReload);
	}

	public virtual string GetPic(int gearId)
	{
		return GetString(gearId.ToString(), "pic");
	}

	public virtual int GetRare(int gearId)
	{
		return GetInt(gearId.ToString(), "rare");
	}

	public virtual int GetType(int gearId)
	{
		return GetInt(gearId.ToString(), "type");
	}

	public virtual int GetToExperence(int gearId)
	{
		return GetInt(gearId.ToString(), "toExp");
	}

	public virtual int GetAttack(int gearId, int starLevel)
	{
		return GetInt(gearId.ToString(), "star", starLevel.ToString(), "attack");
	}

	public virtual int GetLife(int gearId, int starLevel)
	{
		return GetInt(gearId.ToString(), "star", starLevel.ToString(), "life");
	}

	public virtual int GetTroop(int gearId, int starLevel)
	{
		return GetInt(gearId.ToString(), "star", starLevel.ToString(), "troop");
	}

	public virtual int GetExperence(int gearId, int starLevel)
	{
		return GetInt(gearId.ToString(), "star", starLevel.ToString(), "exp");
	}

	/// <summary>
	/// A new arm seed (the fields an Arm parses) for that gear at that star level.
	/// </summary>
	public virtual HashObject GetArmHashObject(int gearId, int starLevel)
	{
		HashObject arm = new HashObject();
		arm["gid"] = new HashObject(gearId);
		arm["p"] = new HashObject(GetPic(gearId));
		arm["r"] = new HashObject(GetRare(gearId));
		arm["t"] = new HashObject(GetType(gearId));
		arm["ls"] = new HashObject(starLevel);
		arm["at"] = new HashObject(GetAttack(gearId, starLevel));
		arm["hp"] = new HashObject(GetLife(gearId, starLevel));
		arm["tr"] = new HashObject(GetTroop(gearId, starLevel));
		arm["ce"] = new HashObject(GetExperence(gearId, starLevel));
		arm["te"] = new HashObject(GetToExperence(gearId));
		return arm;
	}
}
