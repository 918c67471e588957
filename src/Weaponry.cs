using System;
using System.Collections.Generic;

/// <summary>
/// All the player's gear (GearManager.GearWeaponry), filled from the knightGearList reply
/// (reply["arms"]: the arm seeds) and by chests, the blacksmith and the tutorial (AddArm).
/// Parse() throws away local changes not yet confirmed (each arm re-reads its own seed node);
/// SynSeed() keeps them.
/// </summary>
[Serializable]
public class Weaponry : IParser
{
	private List<Arm> arms = new List<Arm>();
	private bool parseValid;

	public virtual void Parse(HashObject data)
	{
		parseValid = data != null && data["arms"] != null;
		if (!parseValid)
			return;
		arms.Clear();
		foreach (object node in _Global.GetObjectValues(data["arms"]))
		{
			Arm arm = new Arm();
			((IParser)arm).Parse(node as HashObject);
			if (((IParser)arm).IsParseValid())
				arms.Add(arm);
		}
	}

	public virtual bool IsParseValid()
	{
		return parseValid;
	}

	public virtual void Parse()
	{
		for (int i = 0; i < arms.Count; i++)
			arms[i].Parse(arms[i].Seed);
	}

	public virtual void SynSeed()
	{
		for (int i = 0; i < arms.Count; i++)
			arms[i].SynSeed();
	}

	public virtual void Clear()
	{
		arms.Clear();
	}

	public virtual void AddArm(Arm arm)
	{
		if (arm != null && !arms.Contains(arm))
			arms.Add(arm);
	}

	public virtual void RemoveArm(Arm arm)
	{
		arms.Remove(arm);
	}

	public virtual Arm GetArm(int playerId)
	{
		for (int i = 0; i < arms.Count; i++)
			if (arms[i].PlayerID == playerId)
				return arms[i];
		return null;
	}

	/// <summary>
	/// The list itself: callers walk it, they do not change it.
	/// </summary>
	public virtual List<Arm> GetArms()
	{
		return arms;
	}

	/// <summary>
	/// A new list of the arms of one category, best first: higher star level, then higher strengthen
	/// level, then the older piece.
	/// </summary>
	public virtual List<Arm> GetSortArmsByType(int category)
	{
		List<Arm> result = new List<Arm>();
		for (int i = 0; i < arms.Count; i++)
			if (arms[i].Category == category)
				result.Add(arms[i]);
		result.Sort(delegate(Arm a, Arm b)
		{
			if (a.StarLevel != b.StarLevel)
				return b.StarLevel - a.StarLevel;
			if (a.SkillLevel != b.SkillLevel)
				return b.SkillLevel - a.SkillLevel;
			return a.PlayerID.CompareTo(b.PlayerID);
		});
		return result;
	}
}
