using System;
using System.Collections.Generic;

/// <summary>
/// One piece of gear as the server sends it (see NewFteRewards.FillArmSeed for the keys). The seed
/// node it was parsed from is the last state the server confirmed: SynSeed writes the local changes
/// into it, and parsing it again (Weaponry.Parse()) throws them away.
/// </summary>
[Serializable]
public class Arm : IParser
{
	public int PlayerID;
	public int GDSID;
	public int KnightID;
	public int Category;
	public int StarLevel;
	public int SkillLevel;
	public int Experence;
	public int ToExperence;
	public double Attack;
	public double HP;
	public int TroopLimit;
	public bool Locked;
	public int belongFteId = -1;
	public List<ArmSkill> Skills = new List<ArmSkill>();
	// The same skills keyed by their index on the arm (0..3).
	public Dictionary<int, ArmSkill> ArmSkills = new Dictionary<int, ArmSkill>();
	// How the arm shows in the lists (isRed: the current knight cannot wear it).
	public GearScrollViewItem.Tag Tag = new GearScrollViewItem.Tag();

	private HashObject seed;
	private bool parseValid;

	public virtual void Parse(HashObject data)
	{
		seed = data;
		parseValid = data != null && data["uid"] != null && data["gid"] != null;
		if (!parseValid)
			return;
		PlayerID = _Global.INT32(data["uid"]);
		GDSID = _Global.INT32(data["gid"]);
		Category = _Global.INT32(data["t"]);
		Attack = _Global.DOULBE64(data["at"]);
		HP = _Global.DOULBE64(data["hp"]);
		TroopLimit = _Global.INT32(data["tr"]);
		Locked = _Global.GetBoolean(data["il"]);
		StarLevel = _Global.INT32(data["ls"]);
		SkillLevel = _Global.INT32(data["cl"]);
		Experence = _Global.INT32(data["ce"]);
		ToExperence = _Global.INT32(data["te"]);
		KnightID = _Global.INT32(data["knight"]);

		// Skill objects are kept across parses, so screens holding one see the restored values.
		// In position order, so that each skill object keeps its position across parses.
		UnityScript.Lang.Array skillSeeds = _Global.GetObjectValues(data["s"]);
		skillSeeds.Sort(delegate(object a, object b) { return _Global.INT32((a as HashObject)["p"]) - _Global.INT32((b as HashObject)["p"]); });
		for (int i = 0; i < skillSeeds.length; i++)
		{
			HashObject s = skillSeeds[i] as HashObject;
			if (i >= Skills.Count)
				Skills.Add(new ArmSkill());
			Skills[i].ID = _Global.INT32(s["i"]);
			Skills[i].Position = _Global.INT32(s["p"]);
			Skills[i].Stone = s["s"] == null || _Global.INT32(s["s"]) == 0 ? Constant.Gear.InValidStoneID : _Global.INT32(s["s"]);
		}
		if (Skills.Count > skillSeeds.length)
			Skills.RemoveRange(skillSeeds.length, Skills.Count - skillSeeds.length);
		ArmSkills.Clear();
		for (int i = 0; i < Skills.Count; i++)
			ArmSkills[i] = Skills[i];
	}

	// The seed node the arm was parsed from (Weaponry.Parse() re-reads it).
	public virtual HashObject Seed
	{
		get { return seed; }
	}

	public virtual bool IsParseValid()
	{
		return parseValid;
	}

	/// <summary>
	/// Commits the local state: the next parse of the seed gives these values.
	/// </summary>
	public virtual void SynSeed()
	{
		if (seed == null)
			return;
		seed["t"] = new HashObject(Category);
		seed["at"] = new HashObject(Attack);
		seed["hp"] = new HashObject(HP);
		seed["tr"] = new HashObject(TroopLimit);
		seed["il"] = new HashObject(Locked);
		seed["ls"] = new HashObject(StarLevel);
		seed["cl"] = new HashObject(SkillLevel);
		seed["ce"] = new HashObject(Experence);
		seed["te"] = new HashObject(ToExperence);
		seed["knight"] = new HashObject(KnightID);
		HashObject skills = new HashObject();
		for (int i = 0; i < Skills.Count; i++)
		{
			HashObject s = new HashObject();
			s["i"] = new HashObject(Skills[i].ID);
			s["p"] = new HashObject(Skills[i].Position);
			s["s"] = new HashObject(Skills[i].Stone);
			skills[_Global.ap + i] = s;
		}
		seed["s"] = skills;
	}

	public virtual bool IsValidCategory()
	{
		return Category >= Constant.ArmType.Sword && Category <= Constant.Gear.ArmCategoryNumber;
	}

	/// <summary>
	/// True once the strengthen level has no further level-up entry in the game data.
	/// </summary>
	public virtual bool IsMaxLevel
	{
		get { return SkillLevel >= GearLevelUpGDS.instance().GetArmMaxLevel(GDSID); }
	}
}
