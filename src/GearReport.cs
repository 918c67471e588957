using System;
using System.Collections.Generic;

/// <summary>
/// The gear side of battle reports and marches: the two knights of a report (boxContent holds one
/// knight node per side, "a0"/"a1", with its "arms"), the chest a report dropped, and what a
/// knight's arm skills add to each unit type.
/// </summary>
[Serializable]
public class GearReport
{
	[NonSerialized]
	private static GearReport sInstance = new GearReport();

	public static GearReport Instance()
	{
		return sInstance;
	}

	public Knight Self;
	public Knight Enemy;
	// The chest item the last parsed report dropped, 0 for none.
	public int ItemId;

	// Which bonus of a GearTroopItemData row each skill type fills (life, attack, speed, load).
	private static readonly int[] rowSkillTypes = { GearManager.SKILL_LIFE, GearManager.SKILL_ATTACK, GearManager.SKILL_SPEED, GearManager.SKILL_LOAD };

	public virtual void Init()
	{
		Self = null;
		Enemy = null;
		ItemId = 0;
	}

	private Knight ParseKnight(HashObject boxContent, int side)
	{
		HashObject node = boxContent == null ? null : boxContent[_Global.ap + side];
		if (node == null)
			return null;
		Knight knight = new Knight();
		knight.Parse(node);
		return knight;
	}

	public virtual void ParseSelf(HashObject boxContent, int side)
	{
		Self = ParseKnight(boxContent, side);
	}

	public virtual void ParseEnemy(HashObject boxContent, int side)
	{
		Enemy = ParseKnight(boxContent, side);
	}

	/// <summary>
	/// The first item of the report's dropItems (keys "i<id>" or "<id>").
	/// </summary>
	public virtual void ParseChest(HashObject data)
	{
		ItemId = 0;
		UnityScript.Lang.Array keys = _Global.GetObjectKeys(data["dropItems"]);
		if (keys.length > 0)
			ItemId = _Global.INT32((keys[0] as string).TrimStart('i'));
	}

	/// <summary>
	/// Indexed by skill type (GearManager.SKILL_*), each a table unit type -> bonus (a fraction for
	/// percent skills, a count for troop skills); every unit type has an entry.
	/// </summary>
	public virtual Dictionary<int, double>[] Calculate(Arm[] arms)
	{
		Dictionary<int, double>[] result = new Dictionary<int, double>[GearManager.SKILL_LOAD + 1];
		for (int t = 0; t < result.Length; t++)
		{
			result[t] = new Dictionary<int, double>();
			for (int unit = 1; unit < Constant.MAXUNITID; unit++)
				result[t][unit] = 0;
		}
		if (arms == null)
			return result;
		GearManager mgr = GearManager.Instance();
		foreach (Arm arm in arms)
		{
			if (arm == null)
				continue;
			foreach (ArmSkill skill in arm.Skills)
			{
				if (!mgr.IsReadyForMount(arm, skill))
					continue;
				int type = mgr.GetSkillType(skill.ID);
				if (type <= 0 || type >= result.Length)
					continue;
				double value = mgr.GetSkillValue(arm, skill);
				if (mgr.IsPercent(skill.ID))
					value /= 10000.0;
				foreach (int unit in mgr.GetTargets(skill))
				{
					double old;
					result[type].TryGetValue(unit, out old);
					result[type][unit] = old + value;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// One row per unit type with its life, attack, speed and load bonus.
	/// </summary>
	public virtual Dictionary<int, GearTroopItem.GearTroopItemData> Format(Dictionary<int, double>[] list)
	{
		Dictionary<int, GearTroopItem.GearTroopItemData> rows = new Dictionary<int, GearTroopItem.GearTroopItemData>();
		for (int i = 0; i < rowSkillTypes.Length; i++)
		{
			foreach (KeyValuePair<int, double> kvp in list[rowSkillTypes[i]])
			{
				GearTroopItem.GearTroopItemData row;
				if (!rows.TryGetValue(kvp.Key, out row))
				{
					row = new GearTroopItem.GearTroopItemData();
					row.id = kvp.Key;
					rows[kvp.Key] = row;
				}
				row.values[i] = kvp.Value;
			}
		}
		return rows;
	}

	/// <summary>
	/// Row by row, self minus enemy (a unit missing on one side counts as zero there).
	/// </summary>
	public virtual Dictionary<int, GearTroopItem.GearTroopItemData> Minus(Dictionary<int, GearTroopItem.GearTroopItemData> self, Dictionary<int, GearTroopItem.GearTroopItemData> enemy)
	{
		Dictionary<int, GearTroopItem.GearTroopItemData> rows = new Dictionary<int, GearTroopItem.GearTroopItemData>();
		List<int> ids = new List<int>(self.Keys);
		foreach (int id in enemy.Keys)
			if (!ids.Contains(id))
				ids.Add(id);
		foreach (int id in ids)
		{
			GearTroopItem.GearTroopItemData row = new GearTroopItem.GearTroopItemData();
			row.id = id;
			GearTroopItem.GearTroopItemData a, b;
			self.TryGetValue(id, out a);
			enemy.TryGetValue(id, out b);
			for (int i = 0; i < row.values.Length; i++)
				row.values[i] = (a == null ? 0 : a.values[i]) - (b == null ? 0 : b.values[i]);
			rows[id] = row;
		}
		return rows;
	}
}
