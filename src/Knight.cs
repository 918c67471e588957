using System;

/// <summary>
/// A knight (general) of the gear screens, read from its seed node (seed["knights"]["city<id>"]
/// ["knt<id>"]: knightId, cityId, knightName, knightLevel). A player's knight wears the arms of the
/// weaponry whose KnightID is his; a knight of a battle report (GearReport) brings his own.
/// </summary>
[Serializable]
public class Knight : IParser
{
	public int KnightID;
	public int CityID;
	public string Name;
	public int Level;

	private HashObject seed;
	// Set only for a knight of a battle report.
	private Arm[] reportArms;

	public virtual void Parse(HashObject data)
	{
		seed = data;
		if (data == null)
			return;
		KnightID = _Global.INT32(data["knightId"]);
		CityID = _Global.INT32(data["cityId"]);
		Name = _Global.GetString(data["knightName"]);
		Level = _Global.INT32(data["knightLevel"]);
		if (data["arms"] != null)
		{
			reportArms = new Arm[Constant.Gear.ArmCategoryNumber];
			foreach (object node in _Global.GetObjectValues(data["arms"]))
			{
				Arm arm = new Arm();
				arm.Parse(node as HashObject);
				if (arm.IsParseValid() && arm.IsValidCategory())
					reportArms[arm.Category - 1] = arm;
			}
		}
	}

	/// <summary>
	/// Reads the knight's node again (after an experience boost changed it).
	/// </summary>
	public virtual void Parse()
	{
		Parse(seed);
	}

	public virtual bool IsParseValid()
	{
		return seed != null;
	}

	public virtual bool IsIDValid()
	{
		return KnightID > 0;
	}

	/// <summary>
	/// One entry per slot (ArmType - 1), null where the slot is empty.
	/// </summary>
	public virtual Arm[] Arms
	{
		get
		{
			if (reportArms != null)
				return reportArms;
			Arm[] arms = new Arm[Constant.Gear.ArmCategoryNumber];
			foreach (Arm arm in GearManager.Instance().GearWeaponry.GetArms())
				if (arm.KnightID == KnightID && arm.IsValidCategory())
					arms[arm.Category - 1] = arm;
			return arms;
		}
	}

	public virtual Arm GetArm(int category)
	{
		if (category < Constant.ArmType.Sword || category > Constant.Gear.ArmCategoryNumber)
			return null;
		return Arms[category - 1];
	}
}
